/*
 * Watches its own child count every second. As soon as any child is gone, it stops watching and
 * reveals boss3 with its energy bar and a three-line message. It then swaps the main camera's
 * music once the game is not paused.
 */
using UnityEngine;

public class Observatory : MonoBehaviour {

    public GameObject wall;
    public GameObject boss3;
    public BossEnergyBar energyBar;
    public int countSons;


	// Use this for initialization
	void Start () {
        InvokeRepeating("CheckObservatory",1f,1f);

        // Counted here, before the first check one second later, so every check compares against
        // this baseline.
        countSons = this.transform.childCount;

	}


    void CheckObservatory()
    {
        if (this.transform.childCount < countSons)
        {
            CancelInvoke("CheckObservatory");

            boss3.SetActive(true);

            energyBar.ShowEnergyBar();

            string[] texts={"Except perhaps…","MECHA-THULHU!!!!!!","Obviously."};
            
            LevelData.level.tutorial.ShowMultiTextTutorial(texts, 141);
            InvokeRepeating("ChangeMusic", 1f, 1f);
        }

    }

    void ChangeMusic()
    {
        if (!LevelData.game_pause)
        {
            CancelInvoke("ChangeMusic");
            AudioSource audio = Camera.main.GetComponent<AudioSource>();
            AudioClip newAudioClip = Resources.Load("Sounds/musicloop_bosses") as AudioClip;
            audio.clip = newAudioClip;
            audio.Play();
            
        }
        

    }
}
