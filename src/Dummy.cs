/// <summary>
/// An empty class with no members, serving as Dummy_Test's subject.
/// </summary>
public class Dummy {

}
