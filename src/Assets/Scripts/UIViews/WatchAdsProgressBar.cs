/*
 * Shows ad progress as pips: slots below adsToWatch - 1 are full when watched and empty otherwise,
 * later slots are hidden, and the last empty pip always shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class WatchAdsProgressBar : MonoBehaviour {

    [SerializeField]
    private GameObject[] full;
    [SerializeField]
    private GameObject[] empty;

    public void UpdateProgress (int adsWatched, int adsToWatch) {
        for (int i = 0; i < full.Length; i++) {
            // With adsToWatch 3 and adsWatched 1, slot 0 is full and slot 1 is empty.
            if (i < adsToWatch - 1)
            {
                if (i < adsWatched) {
                    full[i].SetActive (true);
                    empty[i].SetActive (false);
                } else {
                    full[i].SetActive (false);
                    empty[i].SetActive (true);
                }
            }
            else
            {
                full[i].SetActive (false);
                empty[i].SetActive (false);
            }
        }
        empty[empty.Length - 1].SetActive(true);
    }
}
