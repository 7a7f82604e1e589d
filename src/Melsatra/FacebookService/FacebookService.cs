/*
 * Wraps the Facebook SDK behind IFacebookService: SDK setup, login with read permissions, the
 * publish permission, feed sharing, screenshot upload, app invites and reading the user's name.
 * Most calls are asynchronous and report through Action callbacks. For login, the publish grant
 * and sharing, the pending callback is held in a field that the SDK's response handler invokes, so
 * a new call made before a response overwrites the earlier caller. FacebookInit should complete
 * before the other calls. LoginAndGrantPermission chains login and then the publish grant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;

namespace Melsatra.FacebookService
{
    public class FacebookService : IFacebookService
    {
        private const string PUBLISH_PERMISSION = "publish_actions";
        /// <summary>
        /// Created eagerly by the static initializer and exposed only through the interface.
        /// </summary>
        private static readonly FacebookService _instance = new FacebookService();
        public static IFacebookService Instance { get { return _instance; } }

        private Action<bool> _loginCB = null;
        private Action<bool> _grantPublishCB = null;
        private Action<bool> _shareCB = null;

        /// <summary>
        /// On first use, FB.Init runs asynchronously, activates the app if setup succeeded and
        /// reports the outcome; the on-hide handler only logs. When already initialized, it
        /// activates again and reports true synchronously.
        /// </summary>
        public void FacebookInit(Action<bool> initCallback)
        {
            if (!IsFacebookInited())
            {
                FB.Init(delegate ()
                {
                    if (IsFacebookInited())
                    {
                        FB.ActivateApp();
                    }
                    else
                    {
                        Debug.Log("FB init false");
                    }
                    if (initCallback != null)
                    {
                        initCallback(IsFacebookInited());
                    }
                }, delegate (bool isGameShown)
                {
                    if (isGameShown)
                    {
                        Debug.Log("facebook onHide function game show");
                    }
                    else
                    {
                        Debug.Log("facebook onHide function game not show");
                    }
                }, null);
            }
            else
            {
                FB.ActivateApp();
                if (initCallback != null)
                {
                    initCallback(true);
                }
            }
        }

        public bool IsFacebookInited()
        {
            return FB.IsInitialized;
        }

        public bool IsFacebookLogined()
        {
            return FB.IsLoggedIn;
        }

        /// <summary>
        /// An existing session short-circuits and reports true at once. Otherwise login is
        /// requested with profile, email and friends read permissions.
        /// </summary>
        public void FacebookLogin(Action<bool> cb)
        {
            if (IsFacebookLogined())
            {
                if (cb != null)
                {
                    cb(IsFacebookLogined());
                }
                return;
            }
            _loginCB = cb;
            var perms = new List<string>() { "public_profile", "email", "user_friends" };
            FB.LogInWithReadPermissions(perms, AuthCallback);
        }

        private AccessToken GetAccessToken()
        {
            return AccessToken.CurrentAccessToken;
        }

        /// <summary>
        /// The result object is not inspected; success is re-read from FB.IsLoggedIn, so a
        /// cancelled or failed login reports false.
        /// </summary>
        private void AuthCallback(ILoginResult result)
        {
            if (_loginCB != null)
            {
                _loginCB(IsFacebookLogined());
            }
        }

        /// <summary>
        /// A missing access token counts as no permission. Otherwise the token's granted permission
        /// list is searched for publish_actions.
        /// </summary>
        public bool HavePublishPermission()
        {
            if (GetAccessToken() == null)
            {
                Debug.Log("no fb access token exist");
                return false;
            }
            return GetAccessToken().Permissions.Contains(PUBLISH_PERMISSION);
        }

        /// <summary>
        /// Reports true at once if the token already carries publish_actions. Otherwise the
        /// callback is stored for AuthPublishPermission.
        /// </summary>
        public void GrantPublishPermission(Action<bool> cb)
        {
            if (HavePublishPermission())
            {
                if(cb!=null)
                {
                    cb(true);
                }
                return;
            }
            _grantPublishCB = cb;
            var perms = new List<string>() { PUBLISH_PERMISSION };
            FB.LogInWithPublishPermissions(perms, AuthPublishPermission);
        }

        private void AuthPublishPermission(ILoginResult result)
        {
            // The refresh fetches a new token so its permission list reflects what the user just
            // granted.
            FB.Mobile.RefreshCurrentAccessToken((IAccessTokenRefreshResult result2) =>
            {
                Debug.Log("fuck you :" + result2.ToString());
                Debug.Log("fuck you :" + AccessToken.CurrentAccessToken.ToString());
                if (_grantPublishCB != null)
                {
                    _grantPublishCB(GetAccessToken().Permissions.Contains(PUBLISH_PERMISSION));
                }
            });
            
            if (_grantPublishCB != null)
            {
                _grantPublishCB(GetAccessToken().Permissions.Contains(PUBLISH_PERMISSION));
            }
        }

        /// <summary>
        /// Both checks must hold for the shortcut. Otherwise login runs first, and it
        /// short-circuits by itself when a session exists. A failed login reports false without
        /// asking for the publish permission.
        /// </summary>
        public void LoginAndGrantPermission(Action<bool> cb)
        {
            if(IsFacebookLogined()&&HavePublishPermission())
            {
                if (cb != null)
                {
                    cb(true);
                }
                return;
            }
            FacebookLogin((bool canLogin) =>
            {
                if (canLogin)
                {
                    GrantPublishPermission((bool canGrant) =>
                    {
                        if (cb != null)
                        {
                            cb(canGrant);
                        }
                    });
                }
                else
                {
                    if (cb != null)
                    {
                        cb(false);
                    }
                }
            });
        }
        

        public void FacebookLogout()
        {
            FB.LogOut();
        }

        /// <summary>
        /// An empty link or image path leaves that Uri null. A non-empty value must be an absolute
        /// URI, or the Uri constructor throws before anything is shared.
        /// </summary>
        public void Share(string title, string description,
            string caption, string link,
            string imagePath, Action<bool> cb = null)
        {
            _shareCB = cb;
            Uri linkUri = null;
            Uri photoUri = null;
            if (!string.IsNullOrEmpty(link))
            {
                linkUri = new Uri(link);
            }
            if(!string.IsNullOrEmpty(imagePath))
            {
                photoUri = new Uri(imagePath);
            }
            Uri fbLinkUri = linkUri;
            // The arguments follow the SDK's order: title comes first, then caption before
            // description, which differs from this method's own parameter order.
            FB.FeedShare(string.Empty, fbLinkUri, title,
                caption, description, photoUri, string.Empty, ShareCallback);
        }

        private void ShareCallback(IShareResult result)
        {
            Debug.Log("share result:"+result.ToString());
            if (_shareCB != null)
            {
                // Success needs a postId or posted key in the result. A null dictionary, as with a
                // cancelled dialog, reports false.
                _shareCB(result.ResultDictionary!=null&&(result.ResultDictionary.ContainsKey("postId") || result.ResultDictionary.ContainsKey("posted")));
            }
        }

        /// <summary>
        /// Copies the full screen from the active render target into an RGB24 texture without
        /// mipmaps. Apply commits the pixels before PNG encoding.
        /// </summary>
        public void TakeScreenshot()
        {
            int width = Screen.width;
            int height = Screen.height;
            Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
            // Read screen contents into the texture
            texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            texture.Apply();
            byte[] screenshot = texture.EncodeToPNG();

            var wwwForm = new WWWForm();
            // The PNG is sent as the multipart field "image" to the user's photos; the Graph
            // result is only logged.
            wwwForm.AddBinaryData("image", screenshot, "Screenshot.png");
            FB.API("me/photos", HttpMethod.POST, delegate(IGraphResult result)
            {
                Debug.Log("take screenshot:"+result.ToString());
            }, wwwForm);
        }

        public void AppInvite()
        {
            string appLinkUrl = "https://applink.example/app-invite"; // your app link url
            string imageUrl = "http://cdn.example/facebook_img/"; // share image url
            FB.Mobile.AppInvite(
                new Uri(string.Format(appLinkUrl, FB.AppId)), 
                new Uri(imageUrl),
                delegate (IAppInviteResult result) 
                {
                    Debug.Log(result.RawResult);
                }
            );
        }

        /// <summary>
        /// Cached name: null until a RetrieveFacebookName request returns a name. GetFacebookName
        /// never starts a fetch itself.
        /// </summary>
        private string _facebookName;
        public string GetFacebookName()
        {
            return _facebookName;
        }

        public void RetrieveFacebookName()
        {
            // Requests only the name field. A response without it keeps the previous cached value.
            FB.API("me?fields=name", HttpMethod.GET, delegate (IGraphResult result)
            {
                if (result.ResultDictionary != null && result.ResultDictionary.ContainsKey("name"))
                {
                    _facebookName = result.ResultDictionary["name"].ToString();
                }
            });
        }
    }
}
