/// <summary>
/// A pair of calls an object uses to add, and later remove, its event listeners.
/// </summary>
public interface IEventListener
{
    void AddListener();

    void RemoveListener();
}
