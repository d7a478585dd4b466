using System;
using System.Reflection;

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

        public static void Run(Action test)
        {
            AppDomain domain = AppDomain.CreateDomain("test", null, AppDomain.CurrentDomain.SetupInformation);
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
