using TTB.Business;
using TTB.Services;
using Xunit;

namespace Game.Tests.Rules
{
    /// <summary>
    /// The language setting: each language has labels of its own, names fall back to English, and
    /// the choice is kept for the next launch.
    /// </summary>
    public class SettingsRulesTests : RulesTest
    {
        [Fact]
        public void EachLanguageHasLabelsOfItsOwnNamesFallBackToEnglishAndTheChoiceIsKept()
        {
            _userService.SetLang(Translation.Language.en);
            var (label, name) = (_userService.GetTranslatedNewMessage("UI_Setting_Sound"), _userService.GetTranslatedNewMessage("LocationName1"));
            foreach (var lang in new[] { Translation.Language.zhcn, Translation.Language.zhtw, Translation.Language.jp })
            {
                _userService.SetLang(lang);
                Assert.NotEqual(label, _userService.GetTranslatedNewMessage("UI_Setting_Sound"));
                Assert.Equal(name, _userService.GetTranslatedNewMessage("LocationName1"));
            }

            var next = new UserService();
            next.InitLanguage();
            Assert.Equal(Translation.Language.jp, next.GetLang());
        }
    }
}
