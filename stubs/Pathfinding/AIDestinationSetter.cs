// Stand-in for the A* Pathfinding Project's AIDestinationSetter, written for running the game's
// scripts here. It stands in for the library's path search and path follower: it moves its object
// straight toward target.
using UnityEngine;

namespace Pathfinding
{
    public class AIDestinationSetter : MonoBehaviour
    {
        public Transform target;
        public float speed = 2f;                //Units per second
        public float stopDistance = 1.5f;       //Stops this close to the target

        void Update()
        {
            if (target == null) return;

            Vector2 toTarget = target.position - transform.position;
            if (toTarget.magnitude > stopDistance)
            {
                transform.position += (Vector3)(toTarget.normalized * speed * Time.deltaTime);
            }
        }
    }
}
