/*
 * One second after start, sends this object's NavMeshAgent to the goal's position. The destination
 * is not updated if the goal moves later.
 */
using UnityEngine;
using UnityEngine.AI;

public class Navigator : MonoBehaviour
{
    public Transform goal;

    void Start()
    {
        Invoke("Go", 1.0f);
    }

    public void Go()
    {
        NavMeshAgent agent = GetComponent<NavMeshAgent>();
        agent.destination = goal.position;
    }
}
