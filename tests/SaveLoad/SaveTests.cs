/*
 * Tests of the save manager, each run on a played game from PlayedGame (disposed by using) unless
 * it builds its own state. A save is checked for its events, its autosave file name, its meta and
 * its zip entries. A load is checked for restoring the day before. Also covered: the autosave
 * files rotating, a save asked for while another runs, a failed save, and the autosave index kept
 * in the settings file. The last test round-trips an object with a null savable field through a
 * data storage and JSON.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Phase;
using Oblelin.Game.App;
using Oblelin.Game.SaveLoad;
using Unity.Collections;
using Unity.Entities;
using Unity.Serialization.Json;
using Xunit;

namespace Oblelin.Tests.SaveLoad
{
    public class SaveTests
    {
        private static OblelinSavefile Newest()
        {
            // The file list is refreshed first so a save just written is seen; slot 0's first
            // savefile is what these tests take as the newest.
            PlayedGame.Finish(SaveManager.Instance.FileManager.Refresh());
            return SaveManager.Instance.FileManager.SaveSlots[0].Savefiles[0];
        }

        [Fact]
        public void SaveWritesTheGameToAnAutosaveOfTheSlot()
        {
            using var game = new PlayedGame();
            var heard = PlayedGame.Heard(("start", SaveLoadEvents.SAVING_START), ("done", SaveLoadEvents.SAVING_DONE));

            PlayedGame.Finish(SaveManager.Instance.Save());

            Assert.Equal(new[] { "start", "done" }, heard);
            OblelinSavefile file = Newest();
            // The index runs 0 to 2, matching the three autosaves a slot keeps.
            Assert.Matches(@"autosave-slot0-[0-2]\.zip$", file.Fullpath);
            Assert.Equal(PlayedGame.PLAYER_NAME, file.Meta.PlayerName);
            Assert.Equal(SaveManager.SAVE_VERSION, file.Meta.Version);
            using ZipArchive zip = ZipFile.OpenRead(file.Fullpath);
            // Sorting the names makes the comparison independent of the order the save wrote its
            // entries in.
            string[] entries = zip.Entries.Select(e => e.FullName).OrderBy(n => n).ToArray();
            Assert.Equal(new[] { "data.json", "ecssave.json", "meta", "portrait.jpg", "save", "screenshot.jpg", "statistics.json" }, entries);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The names of the passengers of the ships at the base.
        /// </summary>
        private static string[] Passengers()
        {
            EntityManager entities = ECS.EntityManager;
            using NativeArray<Entity> ships = entities.CreateEntityQuery(typeof(SpaceshipTagComponent)).ToEntityArray(Allocator.Temp);
            // Each ship's passenger buffer is flattened and the names sorted, so the result does
            // not depend on ship or buffer order.
            return ships.ToArray().SelectMany(ship => entities.GetBuffer<PassengerComponent>(ship).AsNativeArray().ToArray())
                .Select(passenger => ECS.GetObject<EntityNameComponent>(passenger.Passenger).Name).OrderBy(name => name).ToArray();
        }

        /// <summary>
        /// The end of a day saves before the next one starts; from the second day on that autosave
        /// holds the ships the day before brought, with their visitors: its load has them back
        /// when it starts the day the autosave was made before, and that day's ship lands as on
        /// the day it was made.
        /// </summary>
        [Fact]
        public void TheDaysAutosaveHoldsTheShipsAndVisitorsOfTheDayBefore()
        {
            using var game = new PlayedGame();
            // The first day's end brings ships with visitors; those are what the next day's end
            // autosave must hold.
            PlayedGame.Finish(DaySystemHelper.NextDay());
            string[] dayBefore = Passengers();
            Assert.NotEmpty(dayBefore);
            // This day's end writes the autosave that Newest returns below.
            PlayedGame.Finish(DaySystemHelper.NextDay());
            int ships = ECS.EntityManager.CreateEntityQuery(typeof(SpaceshipTagComponent)).CalculateEntityCount();
            int passengers = Passengers().Length;
            string[] loaded = null;
            // Passengers are caught when the load starts the next day, before that day's ship
            // lands, so they show what the autosave itself held.
            EventBus.AddListener(PhaseEvents.BEFORE_NEXT_DAY, () => loaded = Passengers());

            PlayedGame.Finish(SaveManager.Instance.Load(Newest()));

            Assert.Equal(dayBefore, loaded);
            // The load starts the day the autosave was made before, which here is day 2.
            Assert.Equal(2, ECS.GetExistingSystem<DaySystem>().CurrentDay);
            // Once the day's ship lands again, the counts match those from before the load.
            Assert.Equal(ships, ECS.EntityManager.CreateEntityQuery(typeof(SpaceshipTagComponent)).CalculateEntityCount());
            Assert.Equal(passengers, Passengers().Length);
            PlayedGame.AssertCleanLog();
        }

        [Fact]
        public void TheFourthAutosaveOfASlotOverwritesTheFirst()
        {
            using var game = new PlayedGame();
            PlayedGame.Finish(SaveManager.Instance.Save());
            string first = Newest().Fullpath;

            // Three more saves fill indexes in turn, so the fourth save wraps onto the first's
            // file and Newest is that path again.
            for (int i = 0; i < 3; i++)
            {
                PlayedGame.Finish(SaveManager.Instance.Save());
            }

            Assert.Equal(first, Newest().Fullpath);
            // Overwriting keeps the slot at three files.
            Assert.Equal(3, SaveManager.Instance.FileManager.SaveSlots[0].Savefiles.Count);
        }

        [Fact]
        public void ASaveAskedForWhileOneRunsIsDropped()
        {
            using var game = new PlayedGame();
            var heard = PlayedGame.Heard(("start", SaveLoadEvents.SAVING_START));

            Task first = SaveManager.Instance.Save();
            // The second save is asked for before the first is finished, so it finds the first
            // still running.
            Task second = SaveManager.Instance.Save();
            PlayedGame.Finish(first);

            // The dropped save returns at once and never raises SAVING_START.
            Assert.True(second.IsCompleted);
            Assert.True(heard.Count == 1, TestGame.Log);
            Assert.Contains("Another saving process is running already", TestGame.Log);
        }

        [Fact]
        public void AFailedSaveIsLoggedAndStillEnds()
        {
            // No player and no zone yet: collecting the game's data throws.
            using var game = new PlayedGame(newGame: false);
            var heard = PlayedGame.Heard(("start", SaveLoadEvents.SAVING_START), ("done", SaveLoadEvents.SAVING_DONE));

            PlayedGame.Finish(SaveManager.Instance.Save());
            // A second save is still started after a failed one, which shows the failure ended the
            // first save and did not leave it counted as running.
            PlayedGame.Finish(SaveManager.Instance.Save());

            Assert.Equal(new[] { "start", "done", "start", "done" }, heard);
            Assert.Contains("Exception:", TestGame.Log);
        }

        [Fact]
        public void AutosaveIndexesAreReadFromTheSettingsFileAndWrittenBackWhenTheGameQuits()
        {
            // No PlayedGame here; the bus is cleared so no other listener reacts to the quit
            // dispatched below.
            TestGame.Start();
            TestGame.ClearEventBus();
            string settings = Path.Combine(SaveSystemPaths.GetFolderPath(), "autosave-settings.json");
            // Slot 0 stands at index 1 with at most three autosaves.
            File.WriteAllText(settings, "{ \"MaxCount\": 3, \"SlotCurrentIndexArray\": [1, 0, 0] }");

            // From index 1 the next name is index 2; the quit writes that index back, so a fresh
            // logic reading the file goes from 2 and wraps to 0.
            string next = new AutosaveLogic(SaveManager.Instance).AutosaveFilename;
            EventBus.Dispatch(AppEvents.BEFORE_APP_QUIT);
            // Clearing after the dispatch keeps the first logic from hearing any later quit.
            TestGame.ClearEventBus();

            Assert.EndsWith("autosave-slot0-2.zip", next);
            Assert.EndsWith("autosave-slot0-0.zip", new AutosaveLogic(SaveManager.Instance).AutosaveFilename);
            TestGame.ClearEventBus();
        }

        /// <summary>
        /// A minimal savable with one value.
        /// </summary>
        private sealed class Part : ISavable
        {
            public int Value;
            public void Serialize(IDataWriter writer) => writer.Write(Value, "value");
            public void Deserialize(IDataReader reader) => reader.Read(ref Value, "value");
        }

        /// <summary>
        /// Holds a nested savable, which the last test leaves null.
        /// </summary>
        private sealed class Holder : ISavable
        {
            public Part Part;
            public int Count;
            public void Serialize(IDataWriter writer) { writer.Write(Part, "part"); writer.Write(Count, "count"); }
            public void Deserialize(IDataReader reader) { reader.Read(ref Part, "part"); reader.Read(ref Count, "count"); }
        }

        /// <summary>
        /// A data storage writes an object whose savable field is null with that field null, and
        /// reads it back so, also over a storage that held that field.
        /// </summary>
        [Fact]
        public void AStorageSavesAnObjectWhoseSavableFieldIsNull()
        {
            var context = new DataContext { Receivers = new List<ISavableCallbackReceiver>(), Creators = new CreatorCollection(), Overrides = new OverrideCollection() };
            var holder = new Holder { Count = 3 };
            var storage = new DataStorage<Holder>(context, holder);
            // The holder is first serialized into the storage, then the storage is written out as
            // JSON.
            holder.Serialize(storage);
            using var json = new JsonWriter(Allocator.Temp);
            using (var writer = new DirectDataWriter(json, SavefileJsonSerialization.Params, context.Creators, context.Overrides))
            {
                // The writer's using ends before the JSON is read back below.
                storage.Serialize(writer);
            }

            // The JSON is parsed again from text, as a file load would read it.
            SerializedObjectView saved = new SerializedObjectReader(new MemoryStream(Encoding.UTF8.GetBytes(json.ToString())), default).ReadObject();
            Assert.True(saved["part"].AsPrimitiveView().IsNull());

            var loaded = new DataStorage<Holder>(context);
            loaded.Deserialize(new DirectDataReader(saved, SavefileJsonSerialization.Params, context.Creators, context.Overrides));
            // The holder starts with a Part, so the assert proves the load sets the field null
            // rather than leaving it alone.
            var back = new Holder { Part = new Part() };
            back.Deserialize(loaded);
            Assert.Equal((null, 3), (back.Part, back.Count));

            // A storage that already held a Part with value 5 then reads the saved null, which
            // must replace it.
            var held = new Holder { Part = new Part { Value = 5 } };
            var heldStorage = new DataStorage<Holder>(context, held);
            held.Serialize(heldStorage);
            heldStorage.Deserialize(new DirectDataReader(saved, SavefileJsonSerialization.Params, context.Creators, context.Overrides));
            held.Deserialize(heldStorage);
            Assert.Null(held.Part);
        }
    }
}
