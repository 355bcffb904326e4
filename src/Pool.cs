/// <summary>
/// Hands out ready-to-fill objects. Nothing is given back, so each call makes a fresh one.
/// </summary>
public class Pool<T> where T : new()
{
    public static T Instantiate()
    {
        return new T();
    }
}
