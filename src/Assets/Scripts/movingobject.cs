/*
 * Shuttles the object between PosA and PosB at speed units per second, heading to PosA first.
 * Coming within 0.1 units of either marker retargets the other, whose position is captured at that
 * moment; MoveTowards never steps past the target.
 */
using UnityEngine;

public class movingobject : MonoBehaviour
{
    public Transform PosA;
    public Transform PosB;
    public float speed;
    Vector2 targetpos;
    Vector3 lastPos;

    private void Start()
    {
        targetpos = PosA.position; 
    }
    private void Update()
    {
        if (Vector2.Distance(transform.position, PosA.position) < 0.1f)
        {
            targetpos = PosB.position;
        }
        if (Vector2.Distance(transform.position, PosB.position) < 0.1f)
        {
            targetpos = PosA.position;
        }

        lastPos = transform.position;
        transform.position = Vector2.MoveTowards(transform.position, targetpos, speed * Time.deltaTime);
    }
}
