// Stand-in for Acr.UserDialogs: the loading indicator only; the host prints LoadingText while it shows.
namespace Acr.UserDialogs
{
    public enum MaskType
    {
        None,
        Clear,
        Black,
        Gradient
    }

    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public string LoadingText { get; private set; }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            LoadingText = title ?? "";
        }

        public void HideLoading()
        {
            LoadingText = null;
        }
    }
}
