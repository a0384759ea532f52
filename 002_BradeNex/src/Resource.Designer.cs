namespace BradeNex
{
    public class Resource : global::_Microsoft.Android.Resource.Designer.Resource
    {
      
    }
}
