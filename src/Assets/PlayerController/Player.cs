/*
 * Builds the Character action map: Move is an axis from a (-1) and d (+1), and Jump, Interact and
 * Restart sit on space, e and r. Enable must be called before the actions respond.
 */
using UnityEngine.InputSystem;

// The player's input actions (in Unity generated from the Player input actions asset): map Character.
public class Player
{
    private readonly InputActionMap m_Character = new InputActionMap("Character");
    public CharacterActions Character;

    public Player()
    {
        var move = m_Character.AddAction("Move");
        // Holding both a and d gives Move 0.
        move.AddCompositeBinding("1DAxis").With("Negative", "<Keyboard>/a").With("Positive", "<Keyboard>/d");
        Character = new CharacterActions
        {
            Move = move,
            Jump = m_Character.AddAction("Jump", binding: "<Keyboard>/space"),
            Interact = m_Character.AddAction("Interact", binding: "<Keyboard>/e"),
            Restart = m_Character.AddAction("Restart", binding: "<Keyboard>/r"),
        };
    }

    public void Enable() => m_Character.Enable();
    public void Disable() => m_Character.Disable();

    public struct CharacterActions
    {
        public InputAction Move;
        public InputAction Jump;
        public InputAction Interact;
        public InputAction Restart;
    }
}
