/*
 * Starts test scenes and checks that the items scene manager exposes the given database and
 * config. It also checks that bad database entries are logged one message each, in order, and only
 * when they are present.
 */
using System.Collections.Generic;
using ElleLia.VF.Items.Data;
using UnityEngine;
using UnityEngine.Localization;
using Xunit;

namespace ElleLia.VF.Items.Tests
{
    public class SceneTests
    {
        [Fact]
        public void InstalledManagerHoldsDatabaseAndConfigAndLogsEachBadEntry()
        {
            var category = Assets.Category("Food");
            var bread = Assets.Scheme<MiscellaneousSchemeSO>(1, "Bread", category);
            var nameless = Assets.Scheme<MiscellaneousSchemeSO>(2, "Nameless", category);
            // An empty LocalizedString gives this scheme no item name, which produces the second
            // expected error.
            InspectorFields.Set(nameless.Data, "_name", new LocalizedString());
            var errors = new List<string>();
            // Records every log message of any type, so the exact list below also proves nothing
            // else was logged.
            Application.LogCallback log = (p_message, p_stack, p_type) => errors.Add(p_message);
            Application.logMessageReceived += log;
            try
            {
                var database = Assets.Database(new ItemSchemeSO[] { bread });
                using (var scene = new TestScene(database))
                {
                    var manager = scene.Scene.GetElement<IItemsSceneManager>(true);
                    Assert.Same(database, manager.Database);
                    Assert.Same(scene.Config, manager.Config);
                }
                Assert.Empty(errors);
                // The scene starts with a null entry at index 1 and then the nameless scheme, and
                // both errors must already be logged inside this block.
                using (new TestScene(Assets.Database(new ItemSchemeSO[] { bread, null, nameless })))
                {
                    Assert.Equal(new[] { "Null Element in items database at index: 1", "Null item name for item scheme: Nameless_Scheme" }, errors);
                }
            }
            finally
            {
                Application.logMessageReceived -= log;
            }
        }
    }
}
