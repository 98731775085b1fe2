/*
 * Each frame, shows the player's homeliness as a fraction of the goal on a slider and as a whole
 * percentage.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI : MonoBehaviour
{
    [SerializeField] Slider homelinessMeter;
    [SerializeField] Text homelinessText;

    void Update()
    {
        homelinessMeter.value = Player.instance.homeliness / Player.instance.homelinessGoal;
        // For example, 333 of 1000 gives slider 0.333 and text 33.
        homelinessText.text = Mathf.RoundToInt(homelinessMeter.value * 100).ToString();    
    }
}
