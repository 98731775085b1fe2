/*
 * Character that wanders random points on its home grid plot and reacts to the player. Start waits
 * a second before DoStart sets up the agent and starts two self-restarting coroutines. One changes
 * the order at random every 5 to 30 seconds. The other checks the player's distance every 0.1 to
 * 0.2 seconds to start greeting or fleeing, score waves and carried items, and go back to the
 * previous order. Update picks new wander points, runs the greeting cooldown, drives the animator
 * and handles fainting. Fast Grabber hits lower health and the social score.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class Neighbor : MonoBehaviour
{
    enum Order
    {
        HangAround, Roam, GreetPlayer, RunAway
    }

    /// <summary>
    /// Update and both coroutines read and write currentOrder. previousOrder holds the order to go
    /// back to after greeting or fleeing.
    /// </summary>
    private Order currentOrder = Order.HangAround;
    private Order previousOrder;
    private World.GridItem homePlot;
    private World.GridItem currentPlot;
    private NavMeshAgent navMeshAgent;
    public float playerDetectDistance = 15;
    public bool greet = true;
    private float greetingInterval = 60f;
    /// <summary>
    /// A value of -1 means ready to greet. Zero or more counts seconds since the last wave and
    /// returns to -1 once it passes greetingInterval, 60 s by default.
    /// </summary>
    private float greetingTimer = -1f;
    /// <summary>
    /// Hand heights from the previous distance check, used to spot a hand crossing a height upward.
    /// </summary>
    private float rightHandPreviousHeight = 0f;
    private float leftHandPreviousHeight = 0f;
    public float health = 5.0f;
    public ParticleSystem blood;
    public ParticleSystem hearts;
    public ParticleSystem angry;

    [SerializeField]
    private Animator animator;

    private AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // navMeshAgent stays null until DoStart runs, and Update and OnTriggerEnter check for
        // that.
        Invoke("DoStart", 1.0f);
    }

    void DoStart()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        // The plot under the spawn point becomes home. In this class, currentPlot is only set
        // here.
        homePlot = World.instance.GetGridItem(transform.position);
        currentPlot = homePlot;

        navMeshAgent.destination = GetRandomPositionOnPlot();
        StartCoroutine(CheckDistanceToPlayer());
        StartCoroutine(OrderChange());
    }

    // Update is called once per frame
    void Update()
    {
        if (navMeshAgent && navMeshAgent.enabled)
        {
            if (!navMeshAgent.pathPending)
            {
                if (navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance)
                {
                    // A new wander point is picked only after arriving and stopping, and never
                    // while greeting or fleeing, whose destinations come from
                    // CheckDistanceToPlayer. The stopping distance is reset because greeting sets
                    // it to 2.
                    if ((!navMeshAgent.hasPath || navMeshAgent.velocity.sqrMagnitude == 0f) && currentOrder != Order.GreetPlayer && currentOrder != Order.RunAway)
                    {
                        navMeshAgent.stoppingDistance = 0f;
                        navMeshAgent.destination = GetRandomPositionOnPlot();
                    }
                }
            }

            if (greetingTimer >= 0.0f)
            {
                greetingTimer += Time.deltaTime;
                if (greetingTimer > greetingInterval)
                    greetingTimer = -1.0f;
            }

            // While greeting within stopping distance of a player whose Social weight is negative,
            // 2 per second of standing is passed to CalculateScore for Social.
            if (currentOrder == Order.GreetPlayer && navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance
                && Player.instance.scoreWeights[Item.ItemType.Social] < 0.0f)
            {
                Player.instance.CalculateScore(Item.ItemType.Social, 2.0f * Time.deltaTime);
            }

            // Disabling the agent also turns off the enabled check that wraps this whole method,
            // so fainting happens once and the body is then left to physics.
            if (health <= 0.0f && navMeshAgent.enabled)
            {
                audioSource.PlayOneShot(AudioConfig.Instance.neighbourFaintSound);
                navMeshAgent.enabled = false;
                GetComponent<Rigidbody>().isKinematic = false;
            }

            if (animator)
            {
                animator.SetFloat("walkSpeed", navMeshAgent.velocity.magnitude);
                // The hello animator state fires NeigbourHelloBehaviour, which calls SayHello.
                animator.SetBool("sayingHello", currentOrder == Order.GreetPlayer && navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance);
            }
        }
    }

    IEnumerator OrderChange()
    {
        // The wait adds up Time.deltaTime, so it stops while timeScale is 0.
        float nextChange = Random.Range(5f, 30f);
        float timer = 0f;
        do
        {
            timer += Time.deltaTime;
            yield return null;
        } while (timer < nextChange);

        // The integer Random.Range excludes 3, so only HangAround, Roam or GreetPlayer can be
        // picked here, never RunAway.
        currentOrder = (Order)Random.Range(0, 3);
        // The coroutine restarts itself as a new coroutine instead of looping, and each run ends
        // after starting the next.
        StartCoroutine(OrderChange());
    }

    public IEnumerator CheckDistanceToPlayer()
    {
        float interval = Random.Range(0.1f, 0.2f);
        float timer = 0f;
        do
        {
            timer += Time.deltaTime;
            yield return null;
        } while (timer < interval);
        // After a faint disables the agent, the chain ends and no more player checks run.
        if (!navMeshAgent.enabled)
            yield break;

        float distanceToPlayer = Vector3.Distance(transform.position, Player.instance.transform.position);

        // The branches are: within detection range but beyond stopping distance, greet or flee;
        // beyond range while greeting, give up; within stopping distance, look for a wave; fleeing
        // and more than twice the range away, resume. With the defaults, a player 10 units away
        // starts a greeting.
        if (distanceToPlayer < playerDetectDistance && distanceToPlayer > navMeshAgent.stoppingDistance)
        {
            // During the cooldown a greeting neighbour within range does nothing, since the flee
            // branch needs greet to be false.
            if (greet && greetingTimer < 0.0f)
            {
                if (currentOrder != Order.GreetPlayer)
                {
                    previousOrder = currentOrder;
                    currentOrder = Order.GreetPlayer;
                    navMeshAgent.stoppingDistance = 2f;
                }

                // The destination is refreshed on every check, so the neighbour follows a moving
                // player.
                navMeshAgent.destination = Player.instance.transform.position;
            }

            else if (!greet && currentOrder != Order.RunAway)
            {
                Vector3 playerDir = transform.position - Player.instance.transform.position;
                // The flee point lies twice the detection distance away from the player's side, 30
                // units with the default 15. It is set only once, because RunAway guards this
                // branch.
                navMeshAgent.destination = transform.position + playerDir.normalized * playerDetectDistance * 2f;
                previousOrder = currentOrder;
                currentOrder = Order.RunAway;
            }
        }

        else if (distanceToPlayer > playerDetectDistance && currentOrder == Order.GreetPlayer)
        {
            currentOrder = previousOrder;
            navMeshAgent.stoppingDistance = 0f;
        }

        else if (distanceToPlayer <= navMeshAgent.stoppingDistance)
        {
            // A wave is a hand rising above 1.3 units over the player's origin since the last
            // check, and counts only when the player carries nothing.
            if ((rightHandPreviousHeight < Player.instance.transform.position.y + 1.3f && Player.instance.rightHand.position.y > Player.instance.transform.position.y + 1.3f ||
                leftHandPreviousHeight < Player.instance.transform.position.y + 1.3f && Player.instance.leftHand.position.y > Player.instance.transform.position.y + 1.3f) &&
                !Player.instance.isCarryingItem)
            {
                // A wave passes 5 to CalculateScore for Social, starts the cooldown and returns to
                // the previous order.
                Player.instance.CalculateScore(Item.ItemType.Social, 5.0f);
                greetingTimer = 0.0f;
                currentOrder = previousOrder;
                // show hearts
                if (!hearts.isPlaying)
                    hearts.Play();
            }

            else if(Player.instance.isCarryingItem)
            {
                // Carrying an item near a greeting neighbour passes -1 on every check, roughly 5
                // to 10 times a second. The angry sound plays only when the particles are not
                // already running.
                Player.instance.CalculateScore(Item.ItemType.Generic, -1f);
                if (!angry.isPlaying)
                {
                    angry.Play();
                    audioSource.PlayOneShot(AudioConfig.Instance.neighborAngry);
                }
            }
        }

        else if(currentOrder == Order.RunAway && distanceToPlayer > playerDetectDistance * 2f)
        {
            currentOrder = previousOrder;
        }

        // Hand heights are stored after every check, whichever branch ran.
        rightHandPreviousHeight = Player.instance.rightHand.position.y;
        leftHandPreviousHeight = Player.instance.leftHand.position.y;
        StartCoroutine(CheckDistanceToPlayer());
    }

    Vector3 GetRandomPositionOnPlot()
    {
        // Grid y maps to world x and grid x maps to world z. Plot (2, 3) with 10-unit tiles is
        // centred at x 30 and z 20, and the point is picked within half a tile either way.
        float x = currentPlot.coordinates.y * World.instance.tileWidth;
        float z = currentPlot.coordinates.x * World.instance.tileHeight;

        float randX = Random.Range(x - World.instance.tileWidth / 2, x + World.instance.tileWidth / 2);
        float randZ = Random.Range(z - World.instance.tileHeight / 2, z + World.instance.tileHeight / 2);

        return new Vector3(randX, 0.0f, randZ);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (navMeshAgent && navMeshAgent.enabled)
        {
            // Only a Grabber moving faster than 3 m/s counts as a hit. Each hit costs 1 health and
            // passes -4 for Social, so five hits fell a neighbour that starts at the default
            // health of 5.
            if (other.GetComponent<Grabber>() && other.GetComponent<Grabber>().velocity.magnitude > 3.0f)
            {
                health--;
                Player.instance.CalculateScore(Item.ItemType.Social, -4f);
                if(blood)
                    blood.Play();
                Debug.Log(health);
                audioSource.PlayOneShot(AudioConfig.Instance.RandomGetHitSound());
            }
        }
    }

	public void SayHello()
	{
        audioSource.PlayOneShot(AudioConfig.Instance.neighborHello);
	}
}
