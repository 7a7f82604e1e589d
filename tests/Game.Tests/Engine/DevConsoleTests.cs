using Player;
using Xunit;

namespace Game.Tests.Engine
{
    public class DevConsoleTests
    {
        private static string Run(string command)
        {
            Runner.Execute("type " + command);
            Runner.Execute("key Return");
            return Runner.Execute("show DevConsole");
        }

        [Fact]
        public void HelpListsTheCommandsAndAnUnknownCommandIsAnswered()
        {
            Runner.Boot(Scene.Build);
            Runner.Execute("click C");
            var help = Run("help");
            Assert.Contains("IMGUI: [help] = list all command registe.", help);
            Assert.Contains("IMGUI: [clear] = clear console result.", help);
            Assert.Contains("IMGUI: Undefined Command, please type \"help\" for more information.", Run("nosuch"));
        }
    }
}
