/*
 * On Start, adds the tests of Dummy_Test and CubeGrouping_Test to one suite, runs it and logs the
 * outcome.
 */
using UnityEngine;
using SharpUnit;

public class Unity3D_TestRunner : MonoBehaviour {

	void Start()
	{
		RunTests();
	}

	public void RunTests()
	{
		TestSuite suite = new TestSuite();
		suite.AddAll(new Dummy_Test());
		suite.AddAll(new CubeGrouping_Test());
				
		TestResult result = suite.Run(null);
		
		Unity3D_TestReporter reporter = new Unity3D_TestReporter();
		reporter.LogResults(result);
	}
}
