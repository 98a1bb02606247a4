/*
 * Trigger waypoints that steer enemies along a path. At Start each point takes a landing range of
 * 70% of its collider's horizontal extents. When an Enemy that may move and has no target enters,
 * a first point sends it on at once. Other points set SetDestiny as the agent's one-shot arrival
 * delegate. SetDestiny picks a random next point and a random offset within that point's range,
 * then moves the agent there.
 */
using UnityEngine;
using System.Collections.Generic;

public class Waypoint : MonoBehaviour {
    public bool firstPoint; // Marks the spawn point for this waves
    public Vector4 range;

    public List<Transform> nextPoint = new List<Transform>();

    // Use this for initialization
    void Start()
    {
        // x and y hold plus and minus the x extent, and z and w hold plus and minus the z extent,
        // as Random.Range bounds.
        range.x = gameObject.GetComponent<Collider>().bounds.extents.x;
        range.y = -1 * gameObject.GetComponent<Collider>().bounds.extents.x;

        range.z = gameObject.GetComponent<Collider>().bounds.extents.z;
        range.w = -1 * gameObject.GetComponent<Collider>().bounds.extents.z;

        // Example: a collider 10 wide in x has extent 5, giving a range of 3.5 to -3.5.
        range = range * 0.7f;
    }

    // EVENTO//
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Enemy")
        {
            Enemy enemy = other.gameObject.GetComponent<Enemy>();

            if (enemy.allowMove && enemy.CurrentTarget == null)
            {
                MovAgent agent = other.gameObject.GetComponent<MovAgent>();

                if (agent != null && agent.NavAgentEnable)
                {
                    if (firstPoint)
                    {
                        SetDestiny(agent);
                    }
                    else
                    {
                        agent.onFinishMovementDelegate = SetDestiny;
                    }
                }
            }
        }
    }

    public void SetDestiny(MovAgent agent)
    {
        Enemy enemy = agent.GetComponent<Enemy>();
        // Skips enemies that are held in place or already have a target, and a point with no next
        // point.
        if (!enemy.allowMove || enemy.CurrentTarget != null || nextPoint.Count == 0){
            return;
        }

        Vector3 disp;
        int nextPointIndex = 0;
        if ( !enemy.dead ){
            if (nextPoint.Count > 1){
                // The integer Random.Range excludes its max, so each index from 0 to Count-1 can
                // be chosen.
                nextPointIndex = Random.Range(0, nextPoint.Count);
            }
            else{
                nextPointIndex = 0;
            }

            Waypoint wp = nextPoint[nextPointIndex].GetComponent<Waypoint>();

            if (wp)
            {
                // Uses the target waypoint's range, not this one's.
                disp = new Vector3(Random.Range(wp.range.y, wp.range.x), 0, Random.Range(wp.range.w, wp.range.z));
            }
            else
            {
                // Falls back to a ±1.5 offset when the next point has no Waypoint.
                disp = new Vector3(Random.Range(-1.5f, 1.5f), 0, Random.Range(-1.5f, 1.5f));
            }
            Vector3 pos = disp + nextPoint[nextPointIndex].position;
            agent.MoveTo(pos);
        }
        else
        {
            Debug.Log("Enemy Died!");
        }
    }
}
