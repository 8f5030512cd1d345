// Resource ids of the app's resources, as the Xamarin.Android build generates them from Resources/.
namespace Talvavik
{
    public partial class Resource
    {
        public partial class Drawable
        {
            // aapt resource value: 0x7F020000
            public const int NotificationIcon = 2130837504;
        }
    }
}
