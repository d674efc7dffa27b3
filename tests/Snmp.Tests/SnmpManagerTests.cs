using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Net.SNMP;
using Xunit;

namespace Snmp.Tests
{
    public class SnmpManagerTests : IClassFixture<SnmpdFixture>
    {
        private const string SysDescr = "1.3.6.1.2.1.1.1.0", SysObjectId = "1.3.6.1.2.1.1.2.0", System = "1.3.6.1.2.1.1";
        private readonly SnmpdFixture agent;

        public SnmpManagerTests(SnmpdFixture agent)
        {
            this.agent = agent;
        }

        private SNMPRequest Request(int version, SNMPQueryType type, params string[] oids)
        {
            var request = new SNMPRequest { IPAddress = "127.0.0.1", TargetPort = agent.Port, SNMPVersion = version, Community = "public", QueryType = type };
            foreach (string oid in oids)
                request.OIDs.Add(oid);
            return request;
        }

        [Fact]
        public void Get_v2c_returns_sysDescr()
        {
            using (var manager = new SNMPManager())
            {
                SNMPResponse response = manager.Query(Request(2, SNMPQueryType.Get, SysDescr));

                Assert.Equal(0u, response.ErrorNumber);
                Assert.Equal(SysDescr, response.OIDs[0].OID);
                Assert.StartsWith("Linux", response.OIDs[0].Value);
            }
        }

        [Fact]
        public void GetNext_v1_async_returns_next_object_with_multibyte_oid_value()
        {
            using (var manager = new SNMPManager())
            {
                SNMPResponse response = manager.QueryAsync(Request(1, SNMPQueryType.GetNext, SysDescr)).Result;

                Assert.Equal(0u, response.ErrorNumber);
                Assert.Equal(SysObjectId, response.OIDs[0].OID);
                // net-snmp's sysObjectID: sub-identifier 8072 takes two BER bytes.
                Assert.Equal("1.3.6.1.4.1.8072.3.2.10", response.OIDs[0].Value);
            }
        }

        [Fact]
        public void Walk_steps_through_the_system_subtree_and_stops_at_its_end()
        {
            using (var manager = new SNMPManager())
            {
                var oids = new List<string>();
                var done = new ManualResetEventSlim();
                SNMPRequest request = Request(2, SNMPQueryType.Walk, System);
                request.SetCallbackDelegate(r =>
                {
                    if (r.ErrorNumber == 0 && r.OIDs[0].OID.StartsWith(System + "."))
                        oids.Add(r.OIDs[0].OID);
                    if (r.WalkComplete || r.ErrorNumber != 0)
                        done.Set();
                });

                // Replies are posted to the caller's scheduler; an exclusive one runs them one at a time, in order.
                var scheduler = new ConcurrentExclusiveSchedulerPair().ExclusiveScheduler;
                string description = null;
                bool sent = Task.Factory.StartNew(() => manager.BeginQuery(request, false, out _, out description),
                    CancellationToken.None, TaskCreationOptions.None, scheduler).Result;
                Assert.True(sent, description);
                Assert.True(done.Wait(TimeSpan.FromSeconds(20)));

                Assert.Contains(SysDescr, oids);
                Assert.Contains("1.3.6.1.2.1.1.5.0", oids); // sysName
                Assert.Equal(oids.OrderBy(o => o, OidComparer.Instance), oids);
            }
        }

        [Fact]
        public void Get_v3_authPriv_SHA_AES_returns_sysDescr()
        {
            using (var manager = new SNMPManager())
            {
                SNMPRequest request = Request(3, SNMPQueryType.Get, SysDescr);
                request.SessionHandle = new CV3SessionHandle
                {
                    Username = SnmpdFixture.User,
                    AuthType = SNMPAuth.SHA1,
                    AuthPassword = SnmpdFixture.AuthPassword,
                    PrivacyType = SNMPPriv.AES,
                    PrivacyPassword = SnmpdFixture.PrivacyPassword,
                };

                SNMPResponse response = manager.Query(request);

                Assert.Equal(0u, response.ErrorNumber);
                Assert.StartsWith("Linux", response.OIDs.Item(0).Value);
            }
        }

        [Fact]
        public void Get_v3_of_an_unknown_user_is_reported_with_its_text()
        {
            using (var manager = new SNMPManager())
            {
                SNMPRequest request = Request(3, SNMPQueryType.Get, SysDescr);
                request.SessionHandle = new CV3SessionHandle
                {
                    Username = "nobody",
                    AuthType = SNMPAuth.SHA1,
                    AuthPassword = SnmpdFixture.AuthPassword,
                    PrivacyType = SNMPPriv.AES,
                    PrivacyPassword = SnmpdFixture.PrivacyPassword,
                };

                SNMPResponse response = manager.Query(request);

                // The agent's usmStatsUnknownUserNames report; the text is SNMPStrings' entry for its number.
                Assert.Equal(31216u, response.ErrorNumber);
                Assert.Equal("Internal error: Can't stream GetBulkRequest encoded using BufferSegment without assuming that it comes in a sequence",
                    response.ErrorDescription.Trim());
            }
        }

        [Fact]
        public void Get_of_many_varbinds_uses_long_form_lengths_and_keeps_order()
        {
            // Twelve varbinds make request and response longer than 127 bytes.
            string[] oids = Enumerable.Range(1, 7).Select(i => $"{System}.{i}.0").Concat(Enumerable.Repeat(SysDescr, 5)).ToArray();
            using (var manager = new SNMPManager())
            {
                SNMPResponse response = manager.Query(Request(2, SNMPQueryType.Get, oids));

                Assert.Equal(0u, response.ErrorNumber);
                Assert.Equal(oids, Enumerable.Range(0, response.OIDs.Count).Select(i => response.OIDs[i].OID));
                Assert.Equal(SNMPValueType.OID_TYPE_TIMETICKS, response.OIDs[2].ValueType); // sysUpTime
                Assert.True(uint.TryParse(response.OIDs[2].Value, out _));
            }
        }

        [Fact]
        public void Set_of_a_zero_timeticks_value_is_parsed_and_refused_by_the_agent()
        {
            using (var manager = new SNMPManager())
            {
                SNMPRequest request = Request(2, SNMPQueryType.Set);
                request.OIDs.Add("1.3.6.1.2.1.1.3.0", "0", SNMPValueType.OID_TYPE_TIMETICKS);
                request.Timeout = TimeSpan.FromMilliseconds(1000);
                request.Retries = 0;

                SNMPResponse response = manager.Query(request);

                // The agent parses the value and refuses the set for the read-only community:
                // noAccess (6), not a dropped packet.
                Assert.Equal(31006u, response.ErrorNumber);
            }
        }

        [Fact]
        public void Unanswered_request_times_out_after_its_retries()
        {
            using (var manager = new SNMPManager())
            {
                SNMPRequest request = Request(2, SNMPQueryType.Get, SysDescr);
                request.Community = "wrong";
                request.Timeout = TimeSpan.FromMilliseconds(300);
                request.Retries = 1;

                SNMPResponse response = manager.Query(request);

                Assert.Equal((uint)ErrorCodes.SnmpErrorTimeout, response.ErrorNumber);
            }
        }

        private sealed class OidComparer : IComparer<string>
        {
            public static readonly OidComparer Instance = new OidComparer();

            public int Compare(string x, string y)
            {
                long[] a = x.Split('.').Select(long.Parse).ToArray(), b = y.Split('.').Select(long.Parse).ToArray();
                for (int i = 0; i < Math.Min(a.Length, b.Length); i++)
                    if (a[i] != b[i])
                        return a[i].CompareTo(b[i]);
                return a.Length.CompareTo(b.Length);
            }
        }
    }
}
