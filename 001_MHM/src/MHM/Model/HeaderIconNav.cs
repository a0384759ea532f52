/*
 * Pairs an icon name with an event name; both stay settable after construction.
 */
namespace MHM.Model;

class HeaderIconNav
{
    public HeaderIconNav(string iconName, string eventName)
    {
        IconName = iconName;
        EventName = eventName;
    }

    public string IconName { get; set; }
    public string EventName { get; set; }
}
