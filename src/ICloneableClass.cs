/// <summary>
/// Declares a single Clone method that returns an object.
/// </summary>
public interface ICloneableClass {
    object Clone();
}
