/*
 * Loopback servers for code that talks to the network: LoopbackHttp answers HTTP GETs and counts
 * them, and NtpResponder answers NTP queries with a set time. Both serve from background tasks
 * that end when Dispose closes their socket. Frames.RunRealtime therefore sleeps real time between
 * player steps, so those tasks get to answer. Frames.Log captures console output for assertions.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Tests.Helpers
{
    /// <summary>
    /// A small HTTP server on 127.0.0.1 (a free port): answers each GET with Handler's status and body and
    /// a Date header of DateHeader (now when unset); while Gate is reset, answers wait for it
    /// </summary>
    public sealed class LoopbackHttp : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port; Url reads the chosen one after Start.
        /// </summary>
        private readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
        private int m_current;

        public Func<string, byte[]> Handler = _path => Encoding.UTF8.GetBytes("content of " + _path);
        public DateTime? DateHeader;
        public readonly ManualResetEventSlim Gate = new ManualResetEventSlim(true);
        public int Requests;
        public int MaxConcurrent;

        public LoopbackHttp()
        {
            m_listener.Start();
            Task.Run(AcceptLoop);
        }

        public string Url(string _path)
        {
            return "http://127.0.0.1:" + ((IPEndPoint)m_listener.LocalEndpoint).Port + _path;
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = await m_listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                // Each client is answered on its own task, so a held answer does not block
                // accepting the next one.
                var _ = Task.Run(() => Answer(client));
            }
        }

        private void Answer(TcpClient _client)
        {
            using (_client)
            using (var stream = _client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                // A request line such as GET /a.txt HTTP/1.1 gives /a.txt. The header lines are
                // then read up to the blank line and ignored.
                var path = reader.ReadLine().Split(' ')[1];
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }

                // Requests is counted before the Gate wait, so a test can see a request arrive
                // while its answer is still held.
                Interlocked.Increment(ref Requests);
                var current = Interlocked.Increment(ref m_current);
                // m_current counts the answers between arrival and the handler call. The lock
                // keeps the read-and-max of MaxConcurrent from racing; two answers held at once
                // give 2.
                lock (Gate)
                    MaxConcurrent = Math.Max(MaxConcurrent, current);
                Gate.Wait(10000);
                var body = Handler(path);
                Interlocked.Decrement(ref m_current);

                // A null body from Handler becomes a 404 with an empty body.
                var status = body == null ? "404 Not Found" : "200 OK";
                body = body ?? new byte[0];
                var head = "HTTP/1.1 " + status + "\r\nDate: " + (DateHeader ?? DateTime.UtcNow).ToString("r") +
                    "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                var bytes = Encoding.ASCII.GetBytes(head);
                stream.Write(bytes, 0, bytes.Length);
                stream.Write(body, 0, body.Length);
            }
        }

        public void Dispose()
        {
            // Setting the Gate first releases any held answers before the listener stops. Stopping
            // also ends AcceptLoop through its caught exception.
            Gate.Set();
            m_listener.Stop();
        }
    }

    /// <summary>
    /// An NTP responder on 127.0.0.1:123 (the port the game's time servers use): answers each request with
    /// the transmit time Time
    /// </summary>
    public sealed class NtpResponder : IDisposable
    {
        private readonly UdpClient m_udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 123));

        public DateTime Time;

        public NtpResponder(DateTime _time)
        {
            Time = _time;
            Task.Run(Loop);
        }

        private async Task Loop()
        {
            while (true)
            {
                UdpReceiveResult request;
                try { request = await m_udp.ReceiveAsync(); }
                catch (Exception) { return; }
                var answer = new byte[48];
                answer[0] = 0x24; // version 4, server
                // NTP counts from 1900 UTC. The milliseconds are split into whole seconds and a
                // 32-bit binary fraction; for example, 500 ms gives 500 × 2^32 / 1000 =
                // 0x80000000.
                var ms = (ulong)(Time - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
                var seconds = ms / 1000;
                var fraction = (ms % 1000) * 0x100000000UL / 1000;
                // Writes the transmit timestamp big-endian at bytes 40 to 47, the low 32 bits of
                // each value.
                for (int i = 0; i < 4; ++i)
                {
                    answer[40 + i] = (byte)(seconds >> (24 - 8 * i));
                    answer[44 + i] = (byte)(fraction >> (24 - 8 * i));
                }
                await m_udp.SendAsync(answer, answer.Length, request.RemoteEndPoint);
            }
        }

        public void Dispose()
        {
            m_udp.Dispose();
        }
    }

    public static class Frames
    {
        /// <summary>
        /// Runs frames in real time (the stand-in's clock keeps pace) until _until or _seconds passed
        /// </summary>
        public static bool RunRealtime(Func<bool> _until, float _seconds = 10f)
        {
            // Each turn sleeps 10 ms of real time and steps the player 0.01 s, so 10 seconds is
            // about 1000 frames. The condition is checked once more after the last step.
            for (float t = 0f; t < _seconds; t += 0.01f)
            {
                if (_until())
                    return true;
                Thread.Sleep(10);
                Host.Step(0.01f);
            }
            return _until();
        }

        /// <summary>
        /// What _action writes to the log
        /// </summary>
        public static string Log(Action _action)
        {
            var previous = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            // The previous writer is restored even if the action throws.
            try { _action(); }
            finally { Console.SetOut(previous); }
            return log.ToString();
        }
    }
}
