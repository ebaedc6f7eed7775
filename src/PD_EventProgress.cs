/// <summary>
/// Daily event state; claimed has one slot per milestone, five in all.
/// </summary>
[System.Serializable]
public class PD_EventProgress
{
    #region FIELD

    public int progress;
    //array of result claimed for 5 milestones
    public int[] claimed;
    public string timestamp;

    #endregion

    //Contructor - new progress reset
    public PD_EventProgress()
    {
        progress = 0;
        claimed = new int[5];
        // Both constructors reset claimed to zeros and stamp today's date.
        timestamp = G_FormulaOne.GetTodayInString();
    }

    //Contructor - new progress reset
    public PD_EventProgress(int progress)
    {
        this.progress = progress;
        claimed = new int[5];
        timestamp = G_FormulaOne.GetTodayInString();
    }
}
