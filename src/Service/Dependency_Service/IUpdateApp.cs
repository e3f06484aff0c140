namespace Connect.Driver.Service.Dependency_Service
{
    // Implemented by each platform: opens the app's store page.
    public interface IUpdateApp
    {
        /// <summary>
        /// No return value, so callers cannot tell whether the store page actually opened.
        /// </summary>
        void UpdateApp();
    }
}
