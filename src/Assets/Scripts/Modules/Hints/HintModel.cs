/*
 * Lazily exposes the player's learned-hint list. The first access fetches it from
 * ProgressController.PlayerData, and later calls return that same list instance, which Add appends
 * to.
 */
using System.Collections.Generic;

public class HintModel : Singleton.Singleton<HintModel>
{
    #region Fields	

    private List<HintType> learnedHints;
    private bool isInitialized;

    #endregion

    #region Functions	

    public List<HintType> LearnedHints
    {
        get
        {
            initialize();
            return learnedHints;
        }
    }

    private void initialize()
    {
        if (isInitialized)
        {
            return;
        }

        learnedHints = ProgressController.PlayerData.LearnedHints;
        isInitialized = true;
    }

    public void Add(HintType hint)
    {
        LearnedHints.Add(hint);
    }

    #endregion
}
