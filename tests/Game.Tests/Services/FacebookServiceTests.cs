using Melsatra.FacebookService;
using Xunit;

namespace Game.Tests.Services
{
    public class FacebookServiceTests
    {
        [Fact]
        public void LoginThenShareCompletes()
        {
            var facebook = new FacebookService();
            bool? inited = null;
            facebook.FacebookInit(x => inited = x);

            bool? shared = null;
            facebook.FacebookLogin(loggedIn =>
            {
                if (loggedIn)
                {
                    facebook.Share("I made a trillion", "Can you beat me?", "GAMESTUDIO.EXAMPLE", "https://applink.example/ttb", "http://cdn.example/facebook_img/app_icon_192.png", x => shared = x);
                }
            });

            Assert.True(inited);
            Assert.True(facebook.IsFacebookLogined());
            Assert.True(shared);
        }
    }
}
