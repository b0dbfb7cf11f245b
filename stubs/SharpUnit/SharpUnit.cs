// Stand-in for the SharpUnit unit-test library that Unity3D_TestRunner uses: a suite runs the [UnitTest] methods of its test cases, each between SetUp and TearDown, and counts the failures; a reporter logs the summary and each failure.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SharpUnit
{
    /// Marks a test method of a TestCase; both [UnitTest] and [UnitTestAttribute] name it.
    [AttributeUsage(AttributeTargets.Method)]
    public class UnitTestAttribute : Attribute { }

    /// A failed Assert. The suite sets the description to the test that failed.
    public class TestException : Exception
    {
        public string Description { get; set; }

        public TestException(string message) : base(message) { }
    }

    public static class Assert
    {
        public static void True(bool value, string message = null)
        {
            if (!value) throw new TestException(message ?? "Expected true.");
        }

        public static void False(bool value, string message = null)
        {
            if (value) throw new TestException(message ?? "Expected false.");
        }

        public static void NotNull(object value, string message = null)
        {
            if (value == null) throw new TestException(message ?? "Expected a value, got null.");
        }
    }

    public class TestCase
    {
        public virtual void SetUp() { }

        public virtual void TearDown() { }

        /// Runs one test method between SetUp and TearDown and records it in the result.
        internal void Run(MethodInfo method, TestResult result)
        {
            result.TestStarted();
            try
            {
                SetUp();
                method.Invoke(this, null);
            }
            catch (Exception e)
            {
                Exception error = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                TestException failure = error as TestException;
                if (failure != null) failure.Description = "Failed: " + GetType() + "." + method.Name + "()";
                result.TestFailed(error);
            }
            finally
            {
                TearDown();
            }
        }
    }

    public class TestSuite
    {
        readonly List<KeyValuePair<TestCase, MethodInfo>> tests = new List<KeyValuePair<TestCase, MethodInfo>>();

        /// Adds every method of the test case marked [UnitTest], in the order they are written.
        public void AddAll(TestCase testCase)
        {
            IEnumerable<MethodInfo> methods = testCase.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.IsDefined(typeof(UnitTestAttribute), true) && m.GetParameters().Length == 0)
                .OrderBy(m => m.MetadataToken);
            foreach (MethodInfo method in methods) tests.Add(new KeyValuePair<TestCase, MethodInfo>(testCase, method));
        }

        /// Runs the tests into the given result, or a new one when it is null.
        public TestResult Run(TestResult result)
        {
            if (result == null) result = new TestResult();
            foreach (KeyValuePair<TestCase, MethodInfo> test in tests) test.Key.Run(test.Value, result);
            return result;
        }
    }

    public class TestResult
    {
        public int NumRun { get; private set; }
        public List<Exception> ErrorList { get; } = new List<Exception>();
        public int NumFailed { get { return ErrorList.Count; } }

        public void TestStarted() { NumRun++; }

        public void TestFailed(Exception error) { ErrorList.Add(error); }

        public string GetSummary() { return "Ran " + NumRun + " tests, " + NumFailed + " failed."; }
    }

    /// Logs a result: the summary, then each failure. Subclasses choose where the lines go.
    public class TestReporter
    {
        protected TestResult Result { get; private set; }

        public virtual void LogResults(TestResult result)
        {
            Result = result;
            LogSummary();
            if (result == null) return;
            foreach (Exception error in result.ErrorList) LogFailure(error);
        }

        protected virtual void LogSummary()
        {
            Console.WriteLine(Result == null ? "No test results to report." : Result.GetSummary());
        }

        protected virtual void LogFailure(Exception error)
        {
            if (error != null) Console.WriteLine(error);
        }
    }
}
