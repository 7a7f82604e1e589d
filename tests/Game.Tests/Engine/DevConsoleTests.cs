/*
 * Drives the booted game through text commands to the runner, opening the developer console,
 * running console commands, using the component loader and pressing F1, and checks the text each
 * step shows.
 */
using Player;
using Xunit;

namespace Game.Tests.Engine
{
    public class DevConsoleTests
    {
        /// <summary>
        /// Types the command, presses Return to submit it, and returns the text that "show
        /// DevConsole" gives.
        /// </summary>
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

        [Fact]
        public void TheLoaderCreatesAndDeletesItsPrefabAndF1HidesTheCameraHints()
        {
            Runner.Boot(Scene.Build);
            Runner.Execute("wait 0.2");
            Assert.DoesNotContain("[Create]", Runner.Execute("show"));
            Runner.Execute("click C");
            Assert.Equal("clicked Create", Runner.Execute("click Create"));
            Assert.Contains("DevPrefab(Clone 001)", Runner.Execute("show DevComponentLoader"));
            Runner.Execute("click Delete");
            // Only the text before the first occurrence of "IMGUI" is searched here.
            Assert.DoesNotContain("DevPrefab(Clone 001)", Runner.Execute("show DevComponentLoader").Split("IMGUI")[0]);

            Assert.Contains("IMGUI: F4 : Jump to next camera position.", Runner.Execute("show"));
            Runner.Execute("key F1");
            Assert.DoesNotContain("IMGUI: F4 : Jump to next camera position.", Runner.Execute("show"));
            Runner.Execute("quit");
        }
    }
}
