using System;
using Oblelin.Engine.Database;
using Oblelin.Game.SaveLoad;
using Xunit;

namespace Oblelin.Tests.SaveLoad
{
    public class SaveFileStructureTests
    {
        [Fact]
        public void MetaDataReadsBackAsItWasWritten()
        {
            var written = new SavefileMetaData
            {
                Created = new DateTime(2026, 12, 13, 10, 45, 0),
                PlaytimeDurationSec = 3600.5f,
                IsBeforeNextDay = true,
                SaveSlotIndex = 2,
                Version = 5,
                DayCount = 12,
                Money = 1500,
                PlayerName = "Ada",
                CurrentPromotion = ConfigId.CreateNew(),
                Level = 7
            };

            // CurrentPromotion is a freshly created id, so a field the read leaves out does not
            // equal the written one.
            byte[] bytes = SaveFileStructure.Serialize(written, 512);
            SaveFileStructure.Deserialize(bytes, out SavefileMetaData read);

            Assert.Equal(written, read);
        }
    }
}
