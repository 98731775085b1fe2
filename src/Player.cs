/*
 * Tracks one player's homeliness score, kept between zero and a goal, and plays particles and a
 * sound whenever an item changes it. Start picks a random sign for several item-type weights, so
 * each playthrough some categories please the player and others displease them. CalculateScore
 * multiplies an item's value by its type's weight before adding it. The first Player to wake
 * becomes the shared static instance that other scripts such as the UI read, and later copies
 * destroy themselves.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{

    /// <summary>
    /// Set by the first Player to run Awake; UI reads homeliness and homelinessGoal through it.
    /// </summary>
    public static Player instance;

    public float homeliness = 0f;
    public float homelinessGoal = 1000f;

    public Transform rightHand;
    public Transform leftHand;

    public ParticleSystem sweat;
    public ParticleSystem hearts;
    private AudioSource audioSource;

    /// <summary>
    /// Start overwrites every entry here except Generic, so these defaults matter only before Start
    /// runs.
    /// </summary>
    public Dictionary<Item.ItemType, float> scoreWeights = new Dictionary<Item.ItemType, float>{
        {Item.ItemType.Entertainment, 1f},
        {Item.ItemType.Family, 1f},
        {Item.ItemType.Garden, 1f},
        {Item.ItemType.InteriorDesign, 0f},
        {Item.ItemType.Pet, 1f},
        {Item.ItemType.Social, 0f},
        {Item.ItemType.Decoration, 0f},
        {Item.ItemType.Bed, 0f},
        {Item.ItemType.Generic, 1f}
    };
    public Dictionary<Item.ItemType, int> itemAmounts = new Dictionary<Item.ItemType, int>();

    /// <summary>
    /// True as soon as any Grabber on this object or its children holds at least one rigidbody; the
    /// children are searched again on every read.
    /// </summary>
    public bool isCarryingItem
    {
        get
        {
            foreach (var grabber in GetComponentsInChildren<Grabber>())
            {
                if (grabber.attachedRbs.Count > 0){
                    return true;
                }
            }
            return false;
        }
    }

    void Awake()
    {
        if (instance == null){
            instance = this;
            // Adds an AudioSource only when none exists, so audioSource is set before
            // CalculateScore plays sounds through it.
            if(!gameObject.GetComponent<AudioSource>()){
                gameObject.AddComponent<AudioSource>();
            }
            audioSource = gameObject.GetComponent<AudioSource>();
        }
        else if (instance != this)
            Destroy(gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        scoreWeights[Item.ItemType.Entertainment] = 1f;
        scoreWeights[Item.ItemType.Family] = 1f;

        // Random.Range(-1, 1) passed through Mathf.Sign gives +1 or -1, so this category and the
        // ones below each independently add to or subtract from the score.
        scoreWeights[Item.ItemType.Garden] = Mathf.Sign(Random.Range(-1f, 1f));
        if (scoreWeights[Item.ItemType.Garden] == 0f)
            scoreWeights[Item.ItemType.Garden] = 1f;

        scoreWeights[Item.ItemType.InteriorDesign] = Mathf.Sign(Random.Range(-1f, 1f));
        if (scoreWeights[Item.ItemType.InteriorDesign] == 0f)
            scoreWeights[Item.ItemType.InteriorDesign] = 1f;

        scoreWeights[Item.ItemType.Pet] = Mathf.Sign(Random.Range(-1f, 1f));
        if (scoreWeights[Item.ItemType.Pet] == 0f)
            scoreWeights[Item.ItemType.Pet] = 1f;

        scoreWeights[Item.ItemType.Social] = Mathf.Sign(Random.Range(-1f, 1f));
        if (scoreWeights[Item.ItemType.Social] == 0f)
            scoreWeights[Item.ItemType.Social] = 1f;

        scoreWeights[Item.ItemType.Decoration] = Mathf.Sign(Random.Range(-1f, 1f));
        if (scoreWeights[Item.ItemType.Decoration] == 0f)
            scoreWeights[Item.ItemType.InteriorDesign] = 1f;

        scoreWeights[Item.ItemType.Bed] = 1f;
    }

    public void CalculateScore(Item.ItemType itemType, float value){
        // For example, homeliness 990 with goal 1000: weight -1 and value 20 gives 970, while
        // weight +1 and value 20 gives 1010, which is clamped to 1000.
        homeliness = Mathf.Clamp(homeliness + scoreWeights[itemType] * value, 0f, homelinessGoal);
        // The effect follows the sign of the weighted change, so a zero weight or zero value plays
        // neither. The isPlaying checks stop repeated calls from restarting a running burst and
        // stacking sounds.
        if (scoreWeights[itemType] * value < 0f){
            if (!sweat.isPlaying){
                sweat.Play();
                audioSource.PlayOneShot(AudioConfig.Instance.unEnjoymentSound);
            }
        }
        else if (scoreWeights[itemType] * value > 0f){
            if (!hearts.isPlaying){
                hearts.Play();
                audioSource.PlayOneShot(AudioConfig.Instance.RandomEnjoymentSound());
            }
        }
           
    }
}
