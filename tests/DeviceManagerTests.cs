/*
 * Drives the device layer end to end. Each test makes its own TesterManager inside a using block,
 * so the manager is disposed even when an assertion fails. It then points the manager's tester at
 * the local address and runs one job: connect, capture, transmit, PER, or PN file handling.
 * Results come through events raised on worker threads, so the handlers only record into fields or
 * concurrent collections, and the test thread polls them with WaitFor. A null
 * TestCompleteEventArgs marks the end of a capture run, apart from the per-pass results.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using WLAN.Meter.Common;
using WLAN.Meter.DeviceManager;
using WLAN.Meter.UnManagment;
using Xunit;

// The device manager keeps its task flags and analysis settings in static fields, and the tester
// stand-in is one per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WLAN.Meter.Tests
{
    /// <summary>
    /// The jobs the program runs through TesterManager's DefaultTester, over the tester stand-in
    /// (stubs/tester), which stands at 127.0.0.1.
    /// </summary>
    public class DeviceManagerTests
    {
        /// <summary>
        /// Every tester the tests connect to answers at this address; only the time-out test uses
        /// another.
        /// </summary>
        private const string Here = "127.0.0.1";

        /// <summary>
        /// Events come from worker threads: waits until the condition holds, at most 10 s.
        /// </summary>
        private static bool WaitFor(Func<bool> condition)
        {
            // SpinUntil returns false on time-out instead of throwing, so every caller wraps it in
            // Assert.True. A worker that never signals then fails the test after 10 000 ms rather
            // than blocking the whole run.
            return SpinWait.SpinUntil(condition, 10000);
        }

        private static TestDevice TesterHere(TesterManager manager)
        {
            // The manager's DefaultTester is changed in place, so every later call on it in the
            // same test goes to this address.
            TestDevice device = manager.DefaultTester;
            device.TesterIPAddress = Here;
            return device;
        }

        private static TestDevice ConnectedTester(TesterManager manager)
        {
            TestDevice device = TesterHere(manager);
            // Asserting here stops the test at a failed connect, before later steps would fail
            // with a less telling error.
            Assert.Equal(ConnectionableResult.Valid, device.ConnectTester());
            return device;
        }

        private static string TempFile(string name)
        {
            // The same name always gives the same path, so each run reuses the file of the
            // previous run instead of adding a new one.
            return Path.Combine(Path.GetTempPath(), "WLANMeterTests-" + name);
        }

        [Fact]
        public void SearchFindsTheTesterOnThisMachine()
        {
            using (TesterManager manager = new TesterManager())
            {
                // Assert.Single also fails when the search returns more than one tester, so
                // exactly one answering tester is expected on this machine.
                TesterScanedInfo found = Assert.Single(manager.SearchTesters());

                Assert.Equal(Here, found.TesterIP);
                Assert.Equal("WT160", found.TesterType);
                Assert.True(found.VersionSupporteded);
            }
        }

        [Fact]
        public void ConnectReadsTheTestersIdentityAndDisconnectReleasesIt()
        {
            using (TesterManager manager = new TesterManager())
            {
                TestDevice device = TesterHere(manager);
                ConcurrentQueue<ConnectState> states = new ConcurrentQueue<ConnectState>();
                // The handler is attached before connecting, so the NetConnecting state raised
                // during the connect is recorded too.
                device.TesterConnectStateChangedEvent += (sender, state) => states.Enqueue(state);

                Assert.Equal(ConnectionableResult.Valid, device.ConnectTester());
                Assert.True(device.DeviceConnected());
                Assert.Equal(TesterType.WT160, device.DeviceType);
                Assert.Equal("2.0.0.0", device.TesterVersion);
                Assert.Equal("STANDIN", device.TesterSN);

                Assert.True(device.DisconnectTester());
                // A ConcurrentQueue enumerates in enqueue order, so this checks the order of the
                // three states as well as which ones were raised.
                Assert.Equal(new[] { ConnectState.NetConnecting, ConnectState.NetConnected, ConnectState.DisConnected }, states);
            }
        }

        [Fact]
        public void ForcedConnectOpensTheTester()
        {
            using (TesterManager manager = new TesterManager())
            {
                TestDevice device = TesterHere(manager);

                Assert.Equal(ConnectionableResult.Valid, device.ForceConnectTester());
                Assert.Equal(ConnectState.NetConnected, device.TesterConnectState);
                Assert.True(device.DisconnectTester());
            }
        }

        [Fact]
        public void SlaveConnectRunsItsCaptureLoopUntilDisconnected()
        {
            using (TesterManager manager = new TesterManager())
            {
                TestDevice device = TesterHere(manager);
                int valid = 0;
                bool ended = false;
                device.TestingCompleteEvent += (sender, e) =>
                {
                    if (e == null)
                    {
                        ended = true;
                    }
                    else if (e.Valid)
                    {
                        // Interlocked is used because the handler runs on a worker thread while
                        // WaitFor reads the count on the test thread.
                        Interlocked.Increment(ref valid);
                    }
                };

                Assert.Equal(ConnectionableResult.Valid, device.SlaveConnectTester());
                Assert.Equal(RunMode.Slave, device.RunMode);
                // Two valid passes show that the loop repeats on its own after a single
                // SlaveConnectTester call, with no DataCapture from the test.
                Assert.True(WaitFor(() => valid >= 2));

                Assert.True(device.DisconnectTester());
                // Waiting for the end marker after the disconnect checks that disconnecting is
                // what stops the slave loop.
                Assert.True(WaitFor(() => ended));
            }
        }

        [Fact]
        public void ATesterAddedByAddressConnects()
        {
            using (TesterManager manager = new TesterManager())
            {
                StructuresDefinition.IQV_IP_ADDR_TYPE address = new StructuresDefinition.IQV_IP_ADDR_TYPE();
                address.addr = new byte[16];
                Encoding.ASCII.GetBytes(Here).CopyTo(address.addr, 0);
                manager.AddTester(address);

                // The test relies on CurrentTester being the tester just added at this address.
                Assert.Equal(ConnectionableResult.Valid, manager.CurrentTester.ConnectTester());
                Assert.True(manager.CurrentTester.DisconnectTester());
            }
        }

        [Fact]
        public void ASingleCaptureCompletesWithAValidResult()
        {
            using (TesterManager manager = new TesterManager())
            {
                TestDevice device = ConnectedTester(manager);
                TestCompleteEventArgs result = null;
                bool ended = false;
                device.TestingCompleteEvent += (sender, e) =>
                {
                    if (e == null)
                    {
                        ended = true;
                    }
                    else
                    {
                        result = e;
                    }
                };

                // The per-pass result and the end marker arrive from a worker after DataCapture
                // returns, so both are awaited together below.
                Assert.True(device.DataCapture());

                Assert.True(WaitFor(() => result != null && ended));
                Assert.True(result.Valid);
                // A successful receive capture carries its measurements in Result as a
                // StructuresDefinition.RxOutData.
                Assert.IsType<StructuresDefinition.RxOutData>(result.Result);
            }
        }

        [Fact]
        public void ContinuousCaptureRunsUntilStopped()
        {
            using (TesterManager manager = new TesterManager())
            {
                TestDevice device = ConnectedTester(manager);
                int lastPass = 0;
                bool ended = false;
                device.TestingCompleteEvent += (sender, e) =>
                {
                    if (e == null)
                    {
                        ended = true;
                    }
                    else if (e.Valid)
                    {
                        // Math.Max keeps the highest CurrentTimes seen, so lastPass >= 3 holds
                        // once the third pass has reported, whatever order the events arrive in.
                        lastPass = Math.Max(lastPass, e.CurrentTimes);
                    }
                };

                Assert.True(device.StartContionusDataCapture());
                Assert.True(WaitFor(() => lastPass >= 3));

                device.StopCapture();
                Assert.True(WaitFor(() => ended));
                // The flag is read only after the end marker, once the loop has finished.
                Assert.False(device.IsContinousCapturing);
            }
        }

        [Fact]
        public void DemoModeCapturesFromAWaveFile()
        {
            using (TesterManager manager = new TesterManager())
            {
                TestDevice device = TesterHere(manager);
                // Demo mode needs no connection. A wave file is written with DataStoreToFile (0 on
                // success) and then loaded as the source of the capture.
                device.RunMode = RunMode.Demo;
                string waveFile = TempFile("demo.wave");
                Assert.Equal(0, device.DataStoreToFile(waveFile));
                TestCompleteEventArgs result = null;
                device.TestingCompleteEvent += (sender, e) =>
                {
                    if (e != null)
                    {
                        result = e;
                    }
                };

                Assert.Equal((int)WT_ERR_ENUM.WT_ERR_OK, device.AddWaveFile(waveFile));
                Assert.Equal(waveFile, device.CurrentWaveFile);
                Assert.True(device.DataCapture());

                Assert.True(WaitFor(() => result != null));
                Assert.True(result.Valid);
                // In demo mode the result's Tips carries the path of the wave file the capture
                // came from.
                Assert.Equal(waveFile, result.Tips);
            }
        }

        [Fact]
        public void APNFileIsLoadedUploadedAndConfiguredThenTxRunsAndStops()
        {
            using (TesterManager manager = new TesterManager())
            {
                TestDevice device = ConnectedTester(manager);
                // The buffer holds 64 bytes, 0 to 63, and is described as four samples. The upload
                // callback's last index is expected to be 64 / 16 = 4, and the PN config below is
                // given Length 4.
                byte[] samples = Enumerable.Range(0, 64).Select(i => (byte)i).ToArray();
                string pnFile = TempFile("signal.pn");
                PNFileInformation saved = new PNFileInformation() { DataBuffer = samples, DataLength = samples.Length, Descreption = "four samples" };
                Assert.Equal(0, PNFileProcess.SavePNInfo(saved, pnFile));
                ObservableCollection<PNFileInformation> pnFiles = new ObservableCollection<PNFileInformation>();

                Assert.Equal(ErrorCodeForLoadingPNFile.PNFileLoadSucceed, PNFileProcess.LoadSignalToList(pnFiles, 0, pnFile, 80));
                Assert.Equal(samples, pnFiles[0].DataBuffer);
                Assert.Equal("four samples", pnFiles[0].Descreption);
                Assert.Equal(samples, device.DecodePnFile(pnFile).DataBuffer);
                string described = TempFile("described.pn");
                // A description containing a non-ASCII character checks that the text comes back
                // unchanged after saving and loading.
                saved.Descreption = "16 µs";
                Assert.Equal(0, PNFileProcess.SavePNInfo(saved, described));
                Assert.Equal("16 µs", PNFileProcess.LoadSignal(described, 80).Descreption);

                ConcurrentDictionary<TesterPNOperatorType, bool> steps = new ConcurrentDictionary<TesterPNOperatorType, bool>();
                // Results are keyed by operator type, so a repeated step overwrites its earlier
                // entry. Four distinct steps are awaited below, and every one must be valid.
                device.VSGProgressEvent += (sender, e) => steps[e.OperatorType] = e.Valid;
                int uploaded = 0;
                device.UploadPNFiles(pnFiles[0].DataBuffer, (count, index) => uploaded = index);
                device.TryToSetPnConfig(new PNItemInformation() { Length = 4 });

                Assert.True(device.ActionTx());
                Assert.True(WaitFor(() => steps.Count == 4));
                Assert.All(steps.Values, Assert.True);
                Assert.Equal(samples.Length / 16, uploaded);
                Assert.True(device.StopTx());
            }
        }

        [Fact]
        public void PerTestingReportsItsPacketsAndCompletes()
        {
            using (TesterManager manager = new TesterManager())
            {
                TestDevice device = ConnectedTester(manager);
                PERParameters parameters = new PERParameters() { PacketNumber = 20 };
                ConcurrentQueue<bool> running = new ConcurrentQueue<bool>();
                // Running is expected to be true when PER testing starts and false when it ends,
                // giving exactly two entries in that order.
                device.PerTestingCompleteEvent += (sender, e) => running.Enqueue(e.Running);
                StructuresDefinition.PerTestingArgs progress = new StructuresDefinition.PerTestingArgs();

                Assert.True(device.StartPerTesting(parameters, e => progress = e));

                Assert.True(WaitFor(() => running.Count == 2));
                Assert.Equal(new[] { true, false }, running);
                // The last PerTestingArgs handed to the progress callback must show all 20 packets
                // sent at the parameters' FixedPower.
                Assert.Equal(20u, progress.PacketsSent);
                Assert.Equal(parameters.FixedPower, progress.PowerLevel);
            }
        }

        [Fact]
        public void TheWT208NetworkSettingIsRefusedOnAnotherTesterType()
        {
            using (TesterManager manager = new TesterManager())
            {
                TestDevice device = ConnectedTester(manager);

                // The tester type is checked first, so the test fails plainly if the connected
                // tester ever reports WT208.
                Assert.NotEqual(TesterType.WT208, device.DeviceType);
                Assert.False(device.SetWt208NetInfo(new WT208NetSetting()));
            }
        }

        [Fact]
        public void ErrorInfoPollingKeepsAnAnsweringTesterConnectedAndDisconnectClearsTheErrors()
        {
            using (TesterManager manager = new TesterManager())
            {
                TestDevice device = ConnectedTester(manager);
                ConcurrentQueue<bool> errors = new ConcurrentQueue<bool>();
                device.RaiseNewErrorInfo += (sender, e) => errors.Enqueue(e.Exists);

                // The status querier checks the tick and the error info about once a second.
                Thread.Sleep(1500);
                Assert.Equal(ConnectState.NetConnected, device.TesterConnectState);
                // An answering tester raises no error info while polled. The disconnect then
                // raises exactly one notice, with Exists false, clearing the errors.
                Assert.Empty(errors);

                device.DisconnectTester();
                Assert.Equal(new[] { false }, errors);
            }
        }

        [Fact]
        public void TheLicenceCheckLeaves5GACAndBluetoothOff()
        {
            using (TesterManager manager = new TesterManager())
            {
                // The connected tester's specification is expected to leave 5G, AC and Bluetooth
                // unsupported.
                Specification specification = ConnectedTester(manager).GetCurrentSpecification();

                Assert.False(specification.Suport5G);
                Assert.False(specification.SuportAC);
                Assert.False(specification.SuportBT);
            }
        }

        [Fact]
        public void AnOpenThatFindsNoTesterIsReportedAsATimeOut()
        {
            using (TesterManager manager = new TesterManager())
            {
                TestDevice device = manager.DefaultTester;
                // No tester answers at this address, so each of the three ways to open reports
                // TimeOut and the state stays DisConnected.
                device.TesterIPAddress = "127.0.0.2";

                Assert.Equal(ConnectionableResult.TimeOut, device.ConnectTester());
                Assert.Equal(ConnectionableResult.TimeOut, device.ForceConnectTester());
                Assert.Equal(ConnectionableResult.TimeOut, device.SlaveConnectTester());
                Assert.Equal(ConnectState.DisConnected, device.TesterConnectState);
            }
        }

        [Fact]
        public void ACaptureWithoutValidDataIsReportedAsInvalidCapturedData()
        {
            using (TesterManager manager = new TesterManager())
            {
                // Not connected: the capture goes to the offline handle, which holds no data.
                TestDevice device = TesterHere(manager);
                TestCompleteEventArgs result = null;
                device.TestingCompleteEvent += (sender, e) =>
                {
                    if (e != null)
                    {
                        result = e;
                    }
                };

                // DataCapture still returns true here. The failure is reported through the event's
                // Valid and FaildReason, not through the return value.
                Assert.True(device.DataCapture());

                Assert.True(WaitFor(() => result != null));
                Assert.False(result.Valid);
                Assert.Equal(RxFailedType.InvalidCapturedData, result.FaildReason);
            }
        }

        [Fact]
        public void APNFileThatDoesNotLoadIsReportedAndNotListed()
        {
            string garbled = TempFile("garbled.pn");
            // Three arbitrary bytes make a file that opens but does not load, which is reported
            // differently from a missing file that cannot be opened.
            File.WriteAllBytes(garbled, new byte[] { 1, 2, 3 });
            ObservableCollection<PNFileInformation> pnFiles = new ObservableCollection<PNFileInformation>();

            Assert.Equal(ErrorCodeForLoadingPNFile.PNFileNotOpened, PNFileProcess.LoadSignalToList(pnFiles, 0, TempFile("missing.pn"), 80));
            Assert.Equal(ErrorCodeForLoadingPNFile.PNFileError, PNFileProcess.LoadSignalToList(pnFiles, 0, garbled, 80));
            string empty = TempFile("empty.pn");
            // A file saved with no data is also rejected as PNFileError, so an empty signal never
            // reaches the list.
            Assert.Equal(0, PNFileProcess.SavePNInfo(new PNFileInformation() { DataBuffer = new byte[0], Descreption = string.Empty }, empty));
            Assert.Equal(ErrorCodeForLoadingPNFile.PNFileError, PNFileProcess.LoadSignalToList(pnFiles, 0, empty, 80));
            // None of the three failed loads left an entry in the list.
            Assert.Empty(pnFiles);
        }
    }
}
