using Xamarin.Forms;

namespace Connect.Driver.CustomControls
{
    // The platform effect that adds the show/hide eye to a password entry.
    public class ShowHidePassEffect : RoutingEffect
    {
        /// <summary>
        /// This id must match the group and name registered by the platform code. Otherwise the
        /// effect is simply not applied.
        /// </summary>
        public ShowHidePassEffect() : base("Connect.Driver.ShowHidePassEffect")
        {
        }
    }
}
