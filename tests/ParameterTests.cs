/*
 * Checks the setters of the VSA, VSG and PER parameter classes and of PNItemInformation, which
 * round, clamp or refuse what they are given and in some cases change other properties along with
 * it. NoticesOf records PropertyChanged names in order, so tests can check what is announced and
 * when. SavedAndRead round-trips an object through XmlSerializer, and CopyFrom then carries the
 * result into fresh objects as a recall does.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using WLAN.Meter.Common;
using Xunit;

namespace WLAN.Meter.Tests
{
    public class ParameterTests
    {
        [Fact]
        public void ChannelsKeepTheTwoBandsAndSnapTheRestToTheNearerEdge()
        {
            var vsa = new VSAParameters();
            var vsg = new VSGParameters();
            var per = new PERParameters();
            // Setter, getter and Specifications of each class, so one loop applies the same
            // channel cases to all three.
            var channels = new (Action<int> Set, Func<int> Get, Specification Specification)[]
            {
                (value => vsa.Channel = value, () => vsa.Channel, vsa.Specifications),
                (value => vsg.Channel = value, () => vsg.Channel, vsg.Specifications),
                (value => per.Channel = value, () => per.Channel, per.Specifications),
            };
            foreach (var channel in channels)
            {
                // The bands are 2400 to 2500 and 4900 to 6000: 2300 rises to 2400 and 7000 drops
                // to 6000. In the gap, 3700 is 1200 from both edges and goes to 2500, while 3701
                // is 1199 from 4900 and goes there.
                foreach (var (value, kept) in new[] { (2300, 2400), (2437, 2437), (3700, 2500), (3701, 4900), (5180, 5180), (7000, 6000) })
                {
                    channel.Set(value);
                    Assert.Equal(kept, channel.Get());
                }

                // A tester without 5G keeps only the 2.4 GHz band.
                channel.Specification.Suport5G = false;
                // 5180 is then above the one band left, so it goes to that band's top edge, 2500.
                channel.Set(5180);
                Assert.Equal(2500, channel.Get());
            }
        }

        [Fact]
        public void PowerLevelsAreRoundedAndHeldToTheTesterRange()
        {
            var vsa = new VSAParameters();
            var vsg = new VSGParameters();

            // InputPowerLevel rounds to a whole number, 12.6 becoming 13, and is held between -60
            // and 50.
            vsa.InputPowerLevel = 12.6;
            Assert.Equal(13, vsa.InputPowerLevel);
            vsa.InputPowerLevel = -75;
            Assert.Equal(-60, vsa.InputPowerLevel);
            vsa.InputPowerLevel = 80;
            Assert.Equal(50, vsa.InputPowerLevel);

            // Power keeps one decimal, -20.46 becoming -20.5, and is held between -100 and 10.
            vsg.Power = -20.46;
            Assert.Equal(-20.5, vsg.Power);
            vsg.Power = -120;
            Assert.Equal(-100, vsg.Power);
            vsg.Power = 15;
            Assert.Equal(10, vsg.Power);
        }

        [Fact]
        public void BandwidthTakesOnlyRFBandWidthValuesAndFollowsTheStandard()
        {
            var vsa = new VSAParameters();

            // 60 is not among the accepted widths, so the setter falls back to 20.
            vsa.Bandwidth = 60;
            Assert.Equal(20, vsa.Bandwidth);

            // 802.11n drops 80 and 160 MHz to 20 but keeps 40; 802.11ac keeps the width; the
            // 20 MHz standards force 20.
            vsa.Bandwidth = 80;
            // The width is set before the standard, so the drop to 20 happens when StandIndex
            // changes, not in the Bandwidth setter.
            vsa.StandIndex = (int)Standard.IEEE802_11_n;
            Assert.Equal(20, vsa.Bandwidth);
            vsa.Bandwidth = 160;
            vsa.StandIndex = (int)Standard.IEEE802_11_ac;
            // 160 survives the switch to 802.11ac and only falls when 802.11n is chosen again.
            vsa.StandIndex = (int)Standard.IEEE802_11_n;
            Assert.Equal(20, vsa.Bandwidth);
            vsa.Bandwidth = 40;
            vsa.StandIndex = (int)Standard.IEEE802_11_ac;
            Assert.Equal(40, vsa.Bandwidth);
            vsa.StandIndex = (int)Standard.Bluetooth;
            Assert.Equal(20, vsa.Bandwidth);

            var vsg = new VSGParameters() { Bandwidth = 160 };
            vsg.StandIndex = (int)Standard.IEEE802_11_n;
            Assert.Equal(20, vsg.Bandwidth);
        }

        [Fact]
        public void PerTestSettingsAreHeldToTheirRanges()
        {
            var per = new PERParameters();

            // Worked limits: DataLength 60 to 1500 and PacketNumber 1 to 10000. A PowerStep of 0
            // becomes 0.1, a FixedPower of 5 becomes 0, and a TriggerTimeout of 3 comes back as 1.
            per.DataLength = 10;
            Assert.Equal(60, per.DataLength);
            per.DataLength = 2000;
            Assert.Equal(1500, per.DataLength);
            per.PacketNumber = 0;
            Assert.Equal(1, per.PacketNumber);
            per.PacketNumber = 20000;
            Assert.Equal(10000, per.PacketNumber);
            per.PowerStep = 0;
            Assert.Equal(0.1, per.PowerStep);
            per.FixedPower = 5;
            Assert.Equal(0, per.FixedPower);
            per.TriggerTimeout = 3;
            Assert.Equal(1, per.TriggerTimeout);
        }

        [Fact]
        public void MacAddressTakesOnlyTwelveHexDigits()
        {
            var per = new PERParameters();

            per.MacAddress = "001122AABBCC";
            // A too-short string and a non-hex string are both refused, and the last valid address
            // stays; MacBytes turns each pair of hex digits into one byte.
            per.MacAddress = "0011";
            per.MacAddress = "0011223344ZZ";

            Assert.Equal("001122AABBCC", per.MacAddress);
            Assert.Equal(new byte[] { 0x00, 0x11, 0x22, 0xAA, 0xBB, 0xCC }, per.MacBytes);
        }

        [Fact]
        public void SettersAnnounceTheirOwnNameOnlyWhenTheStoredValueChanges()
        {
            var per = new PERParameters();
            List<string> perNotices = NoticesOf(per);
            // One notice per name is expected, so in each pair of writes one must leave the stored
            // value as it was and announce nothing.
            per.IsFixedTest = false;
            per.IsFixedTest = false;
            per.TriggerLevel = -60;
            per.TriggerLevel = -70;
            Assert.Equal(new[] { "IsFixedTest", "TriggerLevel" }, perNotices);

            // The VSG board clears NeedUpdatePnInfo inside its own handler: only the change to
            // true is announced.
            var vsg = new VSGParameters();
            List<string> vsgNotices = NoticesOf(vsg);
            vsg.NeedUpdatePnInfo = true;
            vsg.NeedUpdatePnInfo = false;
            Assert.Equal(new[] { "NeedUpdatePnInfo" }, vsgNotices);
        }

        [Fact]
        public void AutoRangeStartsTheCaptureAndStoppingTheCaptureEndsAutoRange()
        {
            var vsa = new VSAParameters();
            List<string> notices = NoticesOf(vsa);

            // Setting IsAutoRange also starts the capture, announcing IsAutoRange and then
            // IsRunning; AutoRangeRegidit adds only its own notice.
            vsa.IsAutoRange = true;
            vsa.AutoRangeRegidit = true;
            Assert.True(vsa.IsRunning);
            // Stopping announces IsRunning first, then clears IsAutoRange and AutoRangeRegidit,
            // each with its own notice; these make up the tail of the expected list.
            vsa.IsRunning = false;

            Assert.False(vsa.IsAutoRange);
            Assert.False(vsa.AutoRangeRegidit);
            Assert.Equal(new[] { "IsAutoRange", "IsRunning", "AutoRangeRegidit", "IsRunning", "IsAutoRange", "AutoRangeRegidit" }, notices);
        }

        [Fact]
        public void PNItemsTurnNegativesToZeroAndInfiniteRepeatClearsTheCount()
        {
            var item = new PNItemInformation();
            item.HeaderGap = -5;
            item.RepeatCount = -3;
            Assert.Equal(0, item.HeaderGap);
            Assert.Equal(0, item.RepeatCount);

            item.RepeatCount = 7;
            item.InfinityRepeat = 1;
            // Subscribing only now keeps the setup writes out of the list, so only the effects of
            // clearing InfinityRepeat are counted: RepeatCount set to 0, announced before
            // InfinityRepeat itself.
            List<string> notices = NoticesOf(item);
            item.InfinityRepeat = 0;

            Assert.Equal(0, item.RepeatCount);
            Assert.Equal(new[] { "RepeatCount", "InfinityRepeat" }, notices);
        }

        [Fact]
        public void SavedSettingsAreRecalledThroughXmlButTheRunningStateIsNot()
        {
            var vsg = new VSGParameters() { Channel = 5180, Power = -20.5, IsRunning = true };
            vsg.StandIndex = (int)Standard.IEEE802_11_n;
            // Here the standard comes first and the width after it, so 80 is kept under 802.11n,
            // unlike the bandwidth test where the later standard change cut it to 20.
            vsg.Bandwidth = 80;
            var per = new PERParameters() { MacAddress = "001122AABBCC", IsFixedTest = false };

            // As a recall does: the file is read into new objects, then copied into the live ones.
            VSGParameters recalledVsg = SavedAndRead(vsg);
            var liveVsg = new VSGParameters();
            var livePer = new PERParameters();
            liveVsg.CopyFrom(recalledVsg);
            livePer.CopyFrom(SavedAndRead(per));

            Assert.Equal(5180, liveVsg.Channel);
            Assert.Equal(-20.5, liveVsg.Power);
            Assert.Equal((int)Standard.IEEE802_11_n, liveVsg.StandIndex);
            Assert.Equal(80, liveVsg.Bandwidth);
            // IsRunning was true before saving but comes back false from the XML read itself.
            Assert.False(recalledVsg.IsRunning);
            Assert.False(livePer.IsFixedTest);
            Assert.Equal(per.MacBytes, livePer.MacBytes);
        }

        /// <summary>
        /// The list fills as events fire, so it holds only changes made after this call, in the
        /// order they were raised.
        /// </summary>
        private static List<string> NoticesOf(ItemWithChangegAbleText item)
        {
            var names = new List<string>();
            item.PropertyChanged += (sender, e) => names.Add(e.PropertyName);
            return names;
        }

        private static T SavedAndRead<T>(T item)
        {
            // Serializes to a string and reads it back into a new object of the same type, as
            // writing and reading a saved file would, without touching the disk.
            var serializer = new XmlSerializer(typeof(T));
            var writer = new StringWriter();
            serializer.Serialize(writer, item);
            return (T)serializer.Deserialize(new StringReader(writer.ToString()));
        }
    }
}
