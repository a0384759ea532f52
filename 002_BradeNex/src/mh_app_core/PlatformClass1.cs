/*
 * Declares an empty public class named PlatformClass1 with no members.
 */
namespace mh_app_core
{
    public class PlatformClass1
    {
    }
}
