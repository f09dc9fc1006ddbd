/*
 * Checks the data-container rules that save games rest on: declared defaults on a new object,
 * round trips through the JSON and binary stream serializers, version handling, the header check,
 * the wallet, the encrypted value wrapper and each serialization chain link. Sample, SampleItem
 * and SpecialItem declare their fields with the same attributes game data uses, so the factories
 * can be driven with them. Write and Read work as a pair: bytes written under one serializer name
 * are read back under the same name, with the same context and root names "Test" and "Root". The
 * static constructor registers the four stream serializer types before any test asks the factory
 * for one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Data.Serialization;
using GameLibrary.Core.Data.Serialization.Interfaces;
using GameLibrary.Core.SaveGame.Data;
using Tests.Helpers;
using Xunit;
using Json = GameLibrary.Serializers.FileSystem.Data.Serialization.JsonStream;
using Binary = GameLibrary.Serializers.FileSystem.Data.Serialization.BinaryStream;

namespace Tests.SaveGame
{
    /// <summary>
    /// The version test shows data marked version 1 still loading and data marked version 0 being
    /// dropped against these two numbers, while Write stamps the JSON as version 2.
    /// </summary>
    [DataClass("Sample", 1, 2)]
    public class Sample : DataContainer
    {
        /// <summary>
        /// Count defaults to 7, the value a new Sample starts with and the one left in place when
        /// stored data is dropped.
        /// </summary>
        [Data("Count", 0, 7)] public int Count;
        /// <summary>
        /// Added Later carries version 2 and the default "new", so version 1 data without this
        /// entry leaves it at "new".
        /// </summary>
        [Data("Added Later", 2, "new")] public string AddedLater;
        [Data("When")] public DateTime When;
        /// <summary>
        /// A new container gives the Items and Map children empty collections but leaves Single
        /// null; Items may hold subclasses and null entries.
        /// </summary>
        [Child("Items")] public List<SampleItem> Items;
        [Child("Map")] public Dictionary<string, int> Map;
        [Child("Single")] public SampleItem Single;
    }

    [DataClass("Sample Item")]
    public class SampleItem : DataContainer
    {
        [Data("Name")] public string Name;
    }

    [DataClass("Special Item")]
    public class SpecialItem : SampleItem
    {
        /// <summary>
        /// Power defaults to 3, which is what comes back for an item written without setting it.
        /// </summary>
        [Data("Power", 0, 3)] public int Power;
    }

    public class DataRulesTests : PlayerTest
    {
        /// <summary>
        /// Runs once before the class is first used, so every test finds the serializers registered
        /// by name.
        /// </summary>
        static DataRulesTests()
        {
            DataSerializerFactory.RegisterReader(typeof(Json.SerializerReader));
            DataSerializerFactory.RegisterWriter(typeof(Json.SerializerWriter));
            DataSerializerFactory.RegisterReader(typeof(Binary.SerializerReader));
            DataSerializerFactory.RegisterWriter(typeof(Binary.SerializerWriter));
        }

        private static byte[] Write(string _serializer, DataContainer _data)
        {
            var stream = new MemoryStream();
            var writer = DataSerializerFactory.CreateWriter(_serializer, new Dictionary<string, object> { { "stream", stream } });
            DataContainerFactory.Serialize(writer, "Test", "Root", _data);
            // Close returns an iterator; ConsumeIterator runs it to the end before the stream is
            // copied out, so the bytes include everything Close writes.
            GameLibrary.Core.App.GameApp.ConsumeIterator(writer.Close());
            return stream.ToArray();
        }

        /// <summary>
        /// Deserialize's result is asserted here, so a failed read fails the calling test; T needs
        /// a parameterless constructor to supply the object filled by ref.
        /// </summary>
        private static T Read<T>(string _serializer, byte[] _bytes) where T : DataContainer, new()
        {
            var reader = DataSerializerFactory.CreateReader(_serializer, new Dictionary<string, object> { { "stream", new MemoryStream(_bytes) } });
            var data = new T();
            Assert.True(DataContainerFactory.Deserialize(reader, "Test", "Root", ref data));
            return data;
        }

        [Fact]
        public void ANewContainerTakesItsDefaultsAndEmptyCollections()
        {
            var sample = new Sample();

            Assert.Equal(7, sample.Count);
            Assert.Equal("new", sample.AddedLater);
            Assert.Empty(sample.Items);
            Assert.Empty(sample.Map);
            Assert.Null(sample.Single);
        }

        [Theory]
        [InlineData("JsonStream")]
        [InlineData("BinaryStream")]
        public void ChildrenListsAndDictionariesComeBackWithTheirClasses(string _serializer)
        {
            // Count 5 differs from the default 7, so a lost value would show; When has a UTC kind
            // so it can be compared exactly after the trip.
            var sample = new Sample { Count = 5, When = new DateTime(2026, 12, 18, 10, 0, 0, DateTimeKind.Utc) };
            sample.Items.Add(new SampleItem { Name = "plain" });
            sample.Items.Add(new SpecialItem { Name = "special", Power = 9 });
            // The null entry must come back as null in the same slot, keeping the count at 3.
            sample.Items.Add(null);
            sample.Map["a"] = 1;
            sample.Map["b"] = 2;
            sample.Single = new SpecialItem { Name = "one" };

            var read = Read<Sample>(_serializer, Write(_serializer, sample));

            Assert.Equal(5, read.Count);
            Assert.Equal(sample.When, read.When);
            Assert.Equal(3, read.Items.Count);
            Assert.Equal("plain", read.Items[0].Name);
            // IsType checks the item returns as SpecialItem rather than its declared base class,
            // and hands it back typed so Power 9 can be read.
            Assert.Equal(9, Assert.IsType<SpecialItem>(read.Items[1]).Power);
            Assert.Null(read.Items[2]);
            Assert.Equal(sample.Map, read.Map);
            // Single was given no Power, so 3 is the declared default surviving the round trip.
            Assert.Equal(3, Assert.IsType<SpecialItem>(read.Single).Power);
        }

        [Fact]
        public void AFieldNewerThanTheDataKeepsItsDefaultAndDataOlderThanTheMinimumIsDropped()
        {
            var sample = new Sample { Count = 5, AddedLater = "written" };
            var json = Encoding.UTF8.GetString(Write("JsonStream", sample));

            // Changing the mark to 1 and cutting the Added Later entry, trailing comma included,
            // makes the text look like version 1 data; the match relies on the writer's exact
            // spacing and on that entry not being last.
            var version1 = json.Replace("\"@Version\": 2", "\"@Version\": 1").Replace("\"Added Later\": \"written\",", "");
            var read = Read<Sample>("JsonStream", Encoding.UTF8.GetBytes(version1));
            Assert.Equal(5, read.Count);
            // The stored Count 5 loads, but Added Later stays at its default.
            Assert.Equal("new", read.AddedLater);

            var version0 = json.Replace("\"@Version\": 2", "\"@Version\": 0");
            // Version 0 is below the class's lower number, so the stored Count 5 is dropped and 7
            // remains, while Deserialize inside Read still reports success.
            Assert.Equal(7, Read<Sample>("JsonStream", Encoding.UTF8.GetBytes(version0)).Count);
        }

        [Fact]
        public void ReadingDataOfAnotherFormatFails()
        {
            // The stream holds only a context block whose header is "other", so Deserialize
            // returns false instead of filling the data.
            var reader = DataSerializerFactory.CreateReader("JsonStream", new Dictionary<string, object> { { "stream", new MemoryStream(Encoding.UTF8.GetBytes("{\"Test\": {\"ContextHeader\": \"other\", \"ContextVersion\": 1, \"MasterVersion\": 1}}")) } });
            var data = new Sample();
            Assert.False(DataContainerFactory.Deserialize(reader, "Test", "Root", ref data));
        }

        [Fact]
        public void WalletCapsEarningsAndRefusesToSpendWhatItLacks()
        {
            var wallet = new UserWallet();
            wallet.AddNewCurrencyTypeWithInitialAmount("Gems", 10, 100);
            // The second add of the same currency has no effect: earning 1000 below stops at 100,
            // the cap from the first call, not 500.
            wallet.AddNewCurrencyTypeWithInitialAmount("Gems", 50, 500);
            var changes = new List<string>();
            var shortOf = new List<string>();
            wallet.OnCurrencyChangeEvent.AddListener(changes.Add);
            wallet.OnShortOnCurrencyEvent.AddListener((_currency, _amount) => shortOf.Add(_currency + " " + _amount));

            Assert.True(wallet.EarnOfCurrency("Gems", 1000));
            Assert.Equal("100", wallet.GetDisplayQuantityOfCurrency("Gems"));
            // Spending 101 out of 100 is refused and leaves the balance unchanged.
            Assert.False(wallet.SpendOfCurrency("Gems", 101));
            Assert.Equal("100", wallet.GetDisplayQuantityOfCurrency("Gems"));
            Assert.True(wallet.SpendOfCurrency("Gems", 40));
            Assert.Equal("60", wallet.GetDisplayQuantityOfCurrency("Gems"));
            // Earning a currency the wallet does not hold returns false.
            Assert.False(wallet.EarnOfCurrency("Coins", 1));
            // Only the successful earn and the spend of 40 raise change events; the refused calls
            // raise none.
            Assert.Equal(new[] { "Gems", "Gems" }, changes);

            Assert.False(wallet.HasOfCurrencyAtLeast("Gems", 61));
            // Without the third argument a shortfall is not reported.
            Assert.Empty(shortOf);
            Assert.False(wallet.HasOfCurrencyAtLeast("Gems", 61, true));
            Assert.True(wallet.HasOfCurrencyAtLeast("Gems", 60, true));
            // With reporting on, only the failing check fires, and it carries the requested amount
            // 61, not the gap of 1.
            Assert.Equal(new[] { "Gems 61" }, shortOf);
        }

        [Fact]
        public void ACryptedValueEqualsItsValueAndNoOtherWrapper()
        {
            var owned = new List<GameLibrary.Core.Utils.CryptedData<bool>> { new GameLibrary.Core.Utils.CryptedData<bool>(true), new GameLibrary.Core.Utils.CryptedData<bool>(true) };
            Assert.True(owned[0].Equals(true));
            // IndexOf goes through Equals; getting 1 shows owned[0] does not match owned[1] even
            // though both hold true.
            Assert.Equal(1, owned.IndexOf(owned[1]));
            Assert.False(owned[0].Equals(null));
        }

        [Fact]
        public void PayingWithCurrencyTellsWhenThereIsNotEnough()
        {
            var user = new WalletUser();
            var shortOf = new List<string>();
            user.Wallet.OnShortOnCurrencyEvent.AddListener((_currency, _amount) => shortOf.Add(_currency + " " + _amount));

            // After 50 Hard is paid, even 1 more fails and is reported through the wallet's
            // shortfall event.
            Assert.True(user.PayWithCurrency("Hard", 50));
            Assert.False(user.PayWithCurrency("Hard", 1));
            Assert.Equal(new[] { "Hard 1" }, shortOf);
        }

        [Theory]
        [InlineData("Base64SerializationLink")]
        [InlineData("DeflateSerializationLink")]
        [InlineData("GZipSerializationLink")]
        [InlineData("LZ4SerializationLink")]
        [InlineData("AESSerializationLink")]
        [InlineData("DESSerializationLink")]
        [InlineData("RC2SerializationLink")]
        [InlineData("RIJNDAELSerializationLink")]
        [InlineData("TripleDESSerializationLink")]
        public void EachChainLinkRoundTrips(string _link)
        {
            // The link type is found by name in the assembly that holds AESSerializationLink and
            // built with its parameterless constructor; PrepareToSave runs before Serialize.
            var link = (ISerializationLink)Activator.CreateInstance(typeof(GameLibrary.Serializers.Data.Chain.AESSerializationLink).Assembly.GetType("GameLibrary.Serializers.Data.Chain." + _link));
            ((GameLibrary.Core.Data.Serialization.Chain.SerializationLink)link).PrepareToSave();
            // Five hundred repeated characters make the input compressible and span several cipher
            // blocks, so every link's output must differ from it.
            var data = Encoding.UTF8.GetBytes(new string('x', 500) + "the saved game");

            Assert.True(link.Serialize(data, out var written));
            // A link that handed back the input unchanged would fail here.
            Assert.NotEqual(data, written);
            Assert.True(link.Deserialize(written, out var read));
            Assert.Equal(data, read);
        }
    }
}
