/*
 * Drives the example screen as a user would: it starts the screen, presses its controls by name
 * and checks the screen's log line by line, with timestamps stripped. The first read of the log
 * gives the start-up lines. The second read gives only the lines the presses logged, in press
 * order, which is why pressed[0] is the first press's line.
 */
using System;
using System.Linq;
using VALVATOR.Example;
using Xunit;

namespace VALVATOR.Tests
{
    public class ExampleScreenTests : NativeTests
    {
        [Fact]
        public void ScreenStartsAndItsControlsWork()
        {
            var screen = new ExampleScreen();
            var started = Lines(screen);
            Assert.Contains("VALVATORManager.OnGridIsDownloaded(True)", started);
            Assert.Contains("VALVATORPurchaseManager.OnPurchaseAvailable()", started);

            // SetUserBirthYearButton and AppStateRandomizeButton are each pressed twice. The
            // assertions below show that the two birth-year presses give different years.
            foreach (var control in new[]
            {
                "GetUDIDHashButton", "SetUserBirthYearButton", "SetUserBirthYearButton", "pouch",
                "AppStateRandomizeButton", "RestoreStateForAppNewButton", "AppStateRandomizeButton", "RestoreStateForAppNoneButton"
            })
            {
                Assert.True(screen.Press(control), control);
            }
            // Press gives false for "bucket", as it does for a name that no control has.
            Assert.False(screen.Press("bucket"));
            Assert.False(screen.Press("NoSuchButton"));

            var pressed = Lines(screen);
            var year = DateTime.Now.Year;
            Assert.Matches("^VALVATORDataManager.GetUDIDHash\\(\\) = [0-9a-f]{64}$", pressed[0]);
            // The first birth-year press sets a year three years back, and the second sets one
            // five years back.
            Assert.Equal("VALVATORGateManager.SetUserBirthYear(" + (year - 3) + ")", pressed[1]);
            Assert.Equal("VALVATORGateManager.SetUserBirthYear(" + (year - 5) + ")", pressed[2]);
            // Pressing pouch logs an availability check first and then a failed purchase whose
            // error is "unpaid".
            Assert.Equal("purchaseManager.IsPurchasingAvailable(com.renrebex.talkingtomcandyrun.diamonds.pouch)", pressed[3]);
            Assert.Equal("VALVATORPurchaseManager.OnPurchaseFailed({\"productId\":\"com.renrebex.talkingtomcandyrun.diamonds.pouch\",\"error\":\"unpaid\"})", pressed[4]);
            // The server keeps the state that NEW sent, and NONE brings it back.
            var states = pressed.Where(line => line.StartsWith("AppState = ")).ToList();
            Assert.Equal(4, states.Count);
            Assert.Equal(states[0], states[1]);
            Assert.Equal(states[0], states[3]);
        }

        /// <summary>
        /// The screen's log lines so far, without their timestamps.
        /// </summary>
        private static string[] Lines(ExampleScreen screen)
        {
            // IndexOf gives -1 when "Z: " is missing, so such a line loses only its first two
            // characters.
            return screen.TakeNewLogLines().Select(line => line.Substring(line.IndexOf("Z: ") + 3)).ToArray();
        }
    }
}
