using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Android.OS;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace Obleza.Tests
{
    /// <summary>
    /// Runs the tests on the app's main thread, as the user's taps run there: awaits in a test come
    /// back to it, and the work the app posts to it runs while the test awaits.
    /// </summary>
    public class MainThreadTestFramework : XunitTestFramework
    {
        public MainThreadTestFramework(IMessageSink messageSink) : base(messageSink)
        {
        }

        protected override ITestFrameworkExecutor CreateExecutor(AssemblyName assemblyName)
        {
            return new Executor(assemblyName, SourceInformationProvider, DiagnosticMessageSink);
        }

        class Executor : XunitTestFrameworkExecutor
        {
            public Executor(AssemblyName assemblyName, ISourceInformationProvider sourceInformationProvider, IMessageSink diagnosticMessageSink)
                : base(assemblyName, sourceInformationProvider, diagnosticMessageSink)
            {
            }

            protected override void RunTestCases(IEnumerable<IXunitTestCase> testCases, IMessageSink executionMessageSink, ITestFrameworkExecutionOptions executionOptions)
            {
                Looper.PrepareMainLooper();
                Looper.MainLooper.Post(() =>
                {
                    // The runner is no handler of the app: it does not keep the main thread from
                    // being idle.
                    SynchronizationContext.SetSynchronizationContext(new RunnerContext());
                    base.RunTestCases(testCases, executionMessageSink, executionOptions);
                    SynchronizationContext.SetSynchronizationContext(Looper.MainLooper.SynchronizationContext);
                });
            }
        }

        class RunnerContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                Looper.MainLooper.SynchronizationContext.Post(d, state);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                Looper.MainLooper.SynchronizationContext.Send(d, state);
            }
        }
    }
}
