/// <summary>
/// Objects the player clicks in the booth; the engine sends these mouse messages by name.
/// </summary>
public interface IInteractable
{
    void OnMouseEnter();
    void OnMouseExit();
    void OnMouseDown();
    void OnMouseUp();
}
