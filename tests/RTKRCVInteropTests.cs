/*
 * Tests RTKRCVInterop by running console commands and checking the text each one writes to the
 * process's standard output. Output captures that text by swapping file descriptor 1 for a pipe
 * while the call runs, then restoring it. Tests that start the server first set input stream 1 to
 * off, so it can run without a receiver. The last test instead runs Main with a port argument,
 * then logs in and shuts down over a TCP socket.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32.SafeHandles;
using Xunit;

namespace libRTK.Tests
{
    /// <summary>
    /// Each job through RTKRCVInterop, the stand-in in stubs/ and the real rtkrcv. The console is
    /// one per process, so every test that uses it stands in this class.
    /// </summary>
    public class RTKRCVInteropTests
    {
        /// <summary>
        /// These bind the C library's calls directly, so the capture works only where a libc
        /// exporting pipe2, dup, dup2 and close can be loaded.
        /// </summary>
        [DllImport("libc")] private static extern int pipe2(int[] fds, int flags);
        [DllImport("libc")] private static extern int dup(int fd);
        [DllImport("libc")] private static extern int dup2(int fd, int fd2);
        [DllImport("libc")] private static extern int close(int fd);

        /// <summary>Runs call with a pipe on fd 1 and returns what reached it.</summary>
        private static string Output(Action call)
        {
            // fds[0] is the read end and fds[1] the write end, as pipe2 fills them.
            int[] fds = new int[2];
            pipe2(fds, 0x80000); // O_CLOEXEC, so no child keeps the pipe open
            var pipe = new FileStream(new SafeFileHandle((IntPtr)fds[0], true), FileAccess.Read);
            // Reading runs on its own task while call writes, so a full pipe buffer cannot block
            // the call; ReadToEnd finishes only once every write end is closed.
            Task<string> text = Task.Run(() => new StreamReader(pipe).ReadToEnd());
            // Keeps a copy of the real standard output so it can be put back afterwards.
            int stdout = dup(1);
            dup2(fds[1], 1);
            // After dup2, fd 1 holds the only write end, so restoring fd 1 later closes the pipe
            // and lets the reader see end of file.
            close(fds[1]);
            try { call(); }
            finally { dup2(stdout, 1); close(stdout); }
            // Waits for the reader, which can finish only after the finally block has restored fd
            // 1.
            return text.Result;
        }

        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own
        /// RTKRCVInterop; test 62 shows that constructing one writes the console banner.
        /// </summary>
        private readonly RTKRCVInterop rtk = new RTKRCVInterop();

        [Fact]
        public void CreatingTheClassOpensTheConsole()
        {
            // Shuts the existing console first, so the new instance below is the one that prints
            // the banner.
            Output(() => rtk.Shutdown());
            Assert.Contains("console (h:help)", Output(() => new RTKRCVInterop()));
        }

        [Fact]
        public void StartRunsTheServer()
        {
            rtk.Set("inpstr1-type", strtype.off);
            Assert.Equal("rtk server start\r\n", Output(() => rtk.Start()));
            Assert.Contains("rtk server state            : run", Output(() => rtk.Status()));
            rtk.Stop();
        }

        [Fact]
        public void StopEndsTheServer()
        {
            rtk.Set("inpstr1-type", strtype.off);
            rtk.Start();
            Assert.EndsWith("rtk server stop\r\n", Output(() => rtk.Stop()));
            Assert.Contains("rtk server state            : stop", Output(() => rtk.Status()));
        }

        [Fact]
        public void RestartRestartsTheServer()
        {
            rtk.Set("inpstr1-type", strtype.off);
            Assert.EndsWith("rtk server restart\r\n", Output(() => rtk.Restart()));
            rtk.Stop();
        }

        [Fact]
        public void SolutionShowsNoneBeforeTheServerHasOne()
        {
            Assert.Equal("", Output(() => rtk.Solution()));
        }

        [Fact]
        public void StatusWithACycleRepeatsUntilStopped()
        {
            // The status command is given a cycle, and the call must return for Output to finish;
            // the text is expected to end with a ^C echo.
            string status = Output(() => rtk.Status("1"));
            Assert.Contains("rtk server state", status);
            Assert.EndsWith("^C\r\n\r\n", status);
        }

        [Fact]
        public void ErrorReturnsAndTheConsoleAnswersAfterIt()
        {
            // The assertion on the next line shows the console still answers after Error returns.
            Assert.Contains("^C", Output(() => rtk.Error()));
            Assert.Contains("rtk server state", Output(() => rtk.Status()));
        }

        [Fact]
        public void SatelliteObservNavidataAndStreamShowTheirTables()
        {
            Assert.Contains("SAT C1", Output(() => rtk.Satellite("-n")));
            Assert.Contains("TIME(GPST)", Output(() => rtk.Observ()));
            Assert.Contains("LEAPS:", Output(() => rtk.Navidata()));
            Assert.Contains("input rover", Output(() => rtk.Stream()));
        }

        [Fact]
        public void SetFromTextChangesTheOption()
        {
            Assert.Contains("option pos1-posmode changed", Output(() => rtk.Set("pos1-posmode", "dgps")));
            Assert.Contains("=dgps", Output(() => rtk.Option("pos1-posmode")));
        }

        [Fact]
        public void SetFromAnEnumSendsItsInteger()
        {
            // The enum value goes in, and Option reports it by its name.
            rtk.Set("pos1-posmode", posmode.kinematic);
            Assert.Contains("=kinematic", Output(() => rtk.Option("pos1-posmode")));
        }

        [Fact]
        public void SaveWritesTheOptionsOverAFileThatExists()
        {
            // GetTempFileName creates an empty file, so Save writes over a file that already
            // exists.
            string file = Path.GetTempFileName();
            Assert.Contains("options saved to " + file, Output(() => rtk.Save(file)));
            Assert.Contains("pos1-posmode", File.ReadAllText(file));
        }

        [Fact]
        public void LoadReadsTheOptions()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "pos1-posmode =static\n");
            Assert.Contains("options loaded from " + file, Output(() => rtk.Load(file)));
            Assert.Contains("=static", Output(() => rtk.Option("pos1-posmode")));
        }

        [Fact]
        public void LogWritesToAFileUntilOff()
        {
            // The added suffix names a file that does not exist yet, so File.Exists below shows
            // the log created it.
            string file = Path.GetTempFileName() + ".log";
            Assert.Contains("log on: " + file, Output(() => rtk.Log(file)));
            Assert.Contains("log off", Output(() => rtk.Log("off")));
            Assert.True(File.Exists(file));
        }

        [Fact]
        public void HelpListsTheCommands()
        {
            Assert.Contains("start rtk server", Output(() => rtk.Help()));
        }

        [Fact]
        public void ShutdownEndsTheConsole()
        {
            Assert.Contains("rtk server shutdown", Output(() => rtk.Shutdown()));
        }

        [Fact]
        public void MainRunsTheReceiverWithATelnetConsole()
        {
            // Binding to port 0 lets the system pick a free port; the listener is stopped so
            // rtkrcv can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Main runs on its own task because it returns only after the console shuts down; the
            // count 3 matches the three arguments.
            Task<int> run = Task.Run(() => rtk.Main(3, new[] { "rtkrcv", "-p", port.ToString() }));
            var client = new TcpClient { ReceiveTimeout = 10000 };
            // Tries up to 51 times, 100 ms apart; once i reaches 50, the next SocketException
            // escapes and fails the test.
            for (int i = 0; !client.Connected; i++)
                try { client.Connect(IPAddress.Loopback, port); }
                catch (SocketException) when (i < 50) { Thread.Sleep(100); }
            NetworkStream net = client.GetStream();
            string Read(string end)
            {
                var text = new StringBuilder();
                var buffer = new byte[4096];
                // Latin1 maps each byte to one character, so a reply split across reads still
                // joins correctly; ReceiveTimeout ends a read that waits over 10 s.
                while (!text.ToString().EndsWith(end))
                    text.Append(Encoding.Latin1.GetString(buffer, 0, net.Read(buffer)));
                return text.ToString();
            }
            // Follows the console's login: answer the password prompt, wait for the command
            // prompt, then send shutdown.
            Read("password: ");
            net.Write(Encoding.ASCII.GetBytes("admin\r\n"));
            Read("rtkrcv> ");
            net.Write(Encoding.ASCII.GetBytes("shutdown\r\n"));
            Read("rtk server shutdown ...\r\n");
            // Main must return within 10 s of the shutdown reply.
            Assert.True(run.Wait(10000));
        }
    }
}
