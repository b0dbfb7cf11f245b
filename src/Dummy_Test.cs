/*
 * Checks the SharpUnit setup: each test gets a fresh Dummy, cleared afterwards, and asserts it
 * exists.
 */
using SharpUnit;

public class Dummy_Test : TestCase{

    private Dummy m_dummy;

    public override void SetUp()
    {
        m_dummy = new Dummy();
    }
    public override void TearDown()
    {
        m_dummy = null;
    }

    [UnitTest]
    public void TestDummy()
    {
        Assert.NotNull(m_dummy);
    }
}
