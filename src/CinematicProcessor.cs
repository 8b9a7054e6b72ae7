/*
 * Creates the cinematic UI in Start. Each frame it checks whether the named cutscene in the linked
 * player has finished. Once it has, it calls the UI's skip handler and drops the UI reference, so
 * the call happens only once.
 */
using UnityEngine;
using CinemaDirector;

public class CinematicProcessor : MonoBehaviourExtend {

    public CinematicPlayer cinematicPlayer;
    public string cineName;

    UI_Cinematic uiCinematic = null;
    

    public void Start()
    {
        uiCinematic = Singleton<UIManager>.Instance.CreateUI<UI_Cinematic>("Cinematic", false, true, null, true);   
    }

	// Update is called once per frame
	public void Update () {
        if (cinematicPlayer != null)
        {
            if (cinematicPlayer.IsFinish(cineName) && uiCinematic != null )
            {
                uiCinematic.OnSkip();
                uiCinematic = null;
            }
        }
	}
}
