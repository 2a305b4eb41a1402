/*
 * Acts as a pressure button for "Loopable" objects, passing the two chosen enum names, e.g. "Top"
 * and "Left", to GameManager.ChangeOrder and then refreshing its sprites. Press and release make
 * the same call; only the swapped button sprite differs.
 */
using UnityEngine;

public class buttonscript : MonoBehaviour
{
    public GameManager gameManager;
    public Sprite inbutton;
    public Sprite outbutton;

[SerializeField] private teleport1 Teleport1;

[SerializeField] private teleport2 Teleport2;

    private string option1;
    private string option2;
    enum teleport1 {
    Top,
    Down,
    Right,
    Left,

}
enum teleport2 {
    Top,
    Down,
    Right,
    Left,
}
    

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Loopable")
        {
            gameManager.ChangeOrder(Teleport1.ToString(), Teleport2.ToString());
            gameManager.UpdateSprites();
            GetComponent<SpriteRenderer>().sprite = inbutton;
        }
    }
    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Loopable")
        {
            gameManager.ChangeOrder(Teleport1.ToString(), Teleport2.ToString());
            gameManager.UpdateSprites();
            GetComponent<SpriteRenderer>().sprite = outbutton;
        }
    }
}
