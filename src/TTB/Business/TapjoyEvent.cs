namespace TTB.Business
{
    /// <summary>
    /// Names of the Tapjoy events sent when a quest starts or finishes.
    /// </summary>
    public class TapjoyEvent
    {
        public static string GetStartQuestEvent(int questId)
        {
            return string.Format("quest_{0:D3}_start", questId);
        }

        public static string GetFinishQuestEvent(int questId)
        {
            return string.Format("quest_{0:D3}_finish", questId);
        }
    }
}
