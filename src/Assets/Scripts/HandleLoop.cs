/*
 * Trigger on a loop edge that asks GameManager to teleport things through it. The player is sent
 * once on entry, guarded by a local flag until it exits. Other Loopable objects are sent on every
 * physics step they stay inside.
 */
using UnityEngine;

public class HandleLoop : MonoBehaviour
{

    public GameManager gameManager;
    bool isTeleporting = false;
    private void OnTriggerEnter2D(Collider2D collision)
    {
       
        // The flag blocks repeat teleports of the player until OnTriggerExit2D clears it.
        if (collision.gameObject.name == "Player" && !isTeleporting)
        {
            isTeleporting = true;
            gameManager.LoopPosition(collision.gameObject, this.gameObject);
            
        }
        
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("Loopable") && collision.gameObject.name != "Player")
        {
            Debug.Log("Test");
            gameManager.LoopPosition(collision.gameObject, this.gameObject);

        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.name == "Player")
        {
            isTeleporting = false;
        }
    }
    
}
