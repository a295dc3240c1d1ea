using Reclipboard.Models;
using Xunit;
using static Reclipboard.Models.TKeyboardBuff.TKeyUpDown;

namespace Reclipboard.Tests
{
    /// <summary>
    /// Double Ctrl: Ctrl released twice within 500 ms, no other key in between.
    /// </summary>
    public class KeyboardBuffTests
    {
        const int CTRL = 162, KEY_A = 65, ESC = 27;

        /// <summary>
        /// Each step: a key code, up or down, and the wait before it. Returns how often OnCtlCtl fired.
        /// </summary>
        static int CtlCtlCount(params (int key, TKeyboardBuff.TKeyUpDown sts, int waitMs)[] steps)
        {
            var buff = new TKeyboardBuff();
            int fired = 0;
            buff.OnCtlCtl += (s, e) => fired++;
            buff.OnEscapeKey += (s, e) => { };  // as TMainObserver attaches it
            foreach (var (key, sts, waitMs) in steps)
            {
                System.Threading.Thread.Sleep(waitMs);
                buff.KeyCtrlShiftChange(key, sts);
            }
            TestEnv.Pump(400);
            return fired;
        }

        [Fact]
        public void CtrlReleasedTwiceWithin500ms_FiresOnce()
        {
            Assert.Equal(1, CtlCtlCount((CTRL, mkDOWN, 0), (CTRL, mkUP, 0), (CTRL, mkDOWN, 50), (CTRL, mkUP, 50)));
        }

        [Fact]
        public void KeyBetweenTheReleases_DoesNotFire()
        {
            Assert.Equal(0, CtlCtlCount((CTRL, mkUP, 0), (KEY_A, mkDOWN, 20), (KEY_A, mkUP, 20), (CTRL, mkUP, 20)));
            Assert.Equal(0, CtlCtlCount((CTRL, mkUP, 0), (ESC, mkDOWN, 20), (ESC, mkUP, 20), (CTRL, mkUP, 20)));
        }

        [Fact]
        public void Releases620msApart_DoNotFire()
        {
            Assert.Equal(0, CtlCtlCount((CTRL, mkUP, 0), (CTRL, mkUP, 620)));
        }

        [Fact]
        public void Escape_RaisesOnEscapeKey()
        {
            var buff = new TKeyboardBuff();
            int escaped = 0;
            buff.OnEscapeKey += (s, e) => escaped++;
            buff.KeyCtrlShiftChange(ESC, mkDOWN);
            Assert.Equal(1, escaped);
        }
    }
}
