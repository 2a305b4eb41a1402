using UnityEngine;

public class Switch_Gravity : MonoBehaviour
{
    public GameManager manager;
    

    public float gravityDegrees = 90f;

    
    /// <summary>
    /// Any Loopable entering turns gravity, skipped when that object's z rotation already equals
    /// gravityDegrees.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Loopable"))
        {

            //Let's return if player has a the same gravity as this block
            if (collision.gameObject.transform.localEulerAngles.z == gravityDegrees) {return;}
            manager.SwitchGravity(gravityDegrees);
            
        }
    }
}
