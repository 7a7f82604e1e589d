/*
 * Declares the Facebook operations the game calls; the asynchronous ones report back through an
 * Action<bool> callback, while the status checks and the name getter return their answer directly.
 */
namespace Melsatra.FacebookService
{
    using System;

    /// <summary>
    /// The player's Facebook account: login and publish permission, sharing, invites and the name.
    /// </summary>
    public interface IFacebookService
    {
        void FacebookInit(Action<bool> initCallback);

        bool IsFacebookInited();

        bool IsFacebookLogined();

        void FacebookLogin(Action<bool> cb);

        bool HavePublishPermission();

        void GrantPublishPermission(Action<bool> cb);

        void LoginAndGrantPermission(Action<bool> cb);

        void FacebookLogout();

        void Share(string title, string description, string caption, string link, string imagePath, Action<bool> cb);

        void TakeScreenshot();

        void AppInvite();

        /// <summary>
        /// Returns the name at once, as a string; RetrieveFacebookName below returns nothing and
        /// takes no callback.
        /// </summary>
        string GetFacebookName();

        void RetrieveFacebookName();
    }
}
