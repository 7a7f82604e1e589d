/*
 * Keeps a game clock that carries on across sessions. Calculate stores the saved total, adds the
 * real time since sign-out scaled by TimeScale, clamped at zero, and marks the current Time as the
 * session start. The caller must update Time and set TimeScale before calling Calculate.
 */
namespace Melsatra
{
    using System;

    public static class GameTime
    {
        public static bool Calculated { get; private set; }

        public static float Time { get; set; }

        public static float TimeScale { get; set; }

        public static float PreviousGameTime { get; private set; }

        public static float ElapsedOfflineGameTime { get; private set; }

        public static float StartTime { get; private set; }

        public static float CurrentGameTime
        {
            // With previous 100, offline 3600 s at scale 2 (7200), and Time 15 after a start of 5,
            // this gives 7310.
            get { return (PreviousGameTime + ElapsedOfflineGameTime + (Time - StartTime)); }
        }

        private static float GetElapsedOfflineGameTime(DateTime signOut, DateTime now)
        {
            return (float)(now - signOut).TotalSeconds * TimeScale;
        }

        public static void Calculate(float previousGameTime, DateTime signOut, DateTime now)
        {
            PreviousGameTime = previousGameTime;
            ElapsedOfflineGameTime = GetElapsedOfflineGameTime(signOut, now);
            if (ElapsedOfflineGameTime < 0)
            {
                ElapsedOfflineGameTime = 0;
            }
            StartTime = Time;

            Calculated = true;
        }

        public static void Reset()
        {
            Calculated = false;
        }
    }
}
