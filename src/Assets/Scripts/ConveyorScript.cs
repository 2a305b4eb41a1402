/*
 * Pushes every rigidbody tagged "Loopable" that stays in this trigger sideways, in the direction
 * picked in the inspector. Start turns the enum into a unit vector.
 */
using UnityEngine;


public class ConveyorScript : MonoBehaviour
{
    public float conveyorSpeed;

    public Direction direction;
    Vector2 finalDirection;

    public enum Direction 
    {
        Left,
        Right
    }
    

   private void Start()
    {
        if (direction == Direction.Left) finalDirection = Vector2.left;
        else if (direction == Direction.Right) finalDirection = Vector2.right;
    }

    private void Update()
    {
        
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.gameObject.CompareTag("Loopable"))
        {
            // Force is applied at the sprite bounds' maximum corner, so it can add torque as well
            // as push.
            collision.gameObject.GetComponent<Rigidbody2D>().AddForceAtPosition(finalDirection * conveyorSpeed, GetComponent<SpriteRenderer>().bounds.max, ForceMode2D.Force);
        }
    }
}
