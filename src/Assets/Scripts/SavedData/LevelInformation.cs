/// <summary>
/// Holds one level's progress, its finished flag and loss count, and invokes the callback given to
/// either constructor whenever those change; ModInformation passes its Save method, so each change
/// rewrites that mod's whole saved record.
/// </summary>
public class LevelInformation
{
    public delegate void OnUpdateInformation();
    OnUpdateInformation onUpdateInformation;

    public int LevelId { get; private set; }
    private bool finished;
    private int lostTimes;

    /// <summary>
    /// Plain field: setting it calls no callback and ModInformation.Save never writes it, so it
    /// lasts only as long as this object.
    /// </summary>
    public int currentSessionLost;

    public LevelInformation(int _levelId, bool _finished, int _lostTimes, OnUpdateInformation _onUpdateInformation)
    {
        LevelId = _levelId;
        finished = _finished;
        lostTimes = _lostTimes;
        onUpdateInformation += _onUpdateInformation;
        currentSessionLost = 0;
    }

    public LevelInformation(int _levelId, OnUpdateInformation _onUpdateInformation)
    {
        LevelId = _levelId;
        finished = false;
        lostTimes = 0;
        currentSessionLost = 0;
        onUpdateInformation += _onUpdateInformation;
    }

    public bool Finished
    {
        get { return finished; }
        // Calls the callback on every assignment, even when the value is unchanged, unlike
        // LostTimes, so re-marking a finished level still triggers a save.
        set
        {
            finished = value;
            SendUpdateInformation();
        }
    }

    public int LostTimes
    {
        get {
            return lostTimes;
        }
        set
        {
            if (lostTimes != value) {
                lostTimes = value;
                SendUpdateInformation();
            }
        }
    }


    private void SendUpdateInformation()
    {
        if (onUpdateInformation != null)
        {
            onUpdateInformation();
        }
    }
}
