using System;
using System.Reflection;

// The games share the working folder's Debug.log, the saved-games folder and the session
// announcements, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MinimizeEngine.Tests
{
    /// <summary>
    /// The console and the engine keep their state in statics (one console, one engine per
    /// process), so each test that builds a game runs in an AppDomain of its own.
    /// </summary>
    static class Fresh
    {
        class Runner : MarshalByRefObject
        {
            public string Run(string type, string method)
            {
                try { Type.GetType(type).GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, null); }
                catch (TargetInvocationException e) { return e.InnerException.ToString(); }
                return null;
            }
        }

        /// <summary>Runs the static test method in a new AppDomain, handing it the named AppDomain data.</summary>
        public static void Run(Action test, params string[] shared)
        {
            AppDomain domain = AppDomain.CreateDomain("test", null, AppDomain.CurrentDomain.SetupInformation);
            foreach (string name in shared)
                domain.SetData(name, AppDomain.CurrentDomain.GetData(name));
            try
            {
                Runner runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
                string failure = runner.Run(test.Method.DeclaringType.AssemblyQualifiedName, test.Method.Name);
                if (failure != null)
                    throw new Xunit.Sdk.XunitException(failure);
            }
            finally { AppDomain.Unload(domain); }
        }
    }
}
