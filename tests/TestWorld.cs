global using ElleLia.Example;
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Items.Data;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElleLia.VF.Items.Tests
{
    /// <summary>
    /// A started scene: the game's installer (effects, clock at one game minute per second,
    /// input) and the items installer, a project with the database, and a player with statistics.
    /// </summary>
    internal sealed class TestScene : IDisposable
    {
        public TestScene(ItemsDatabaseSO p_database, ItemsSceneConfigSO p_config = null)
        {
            Config = p_config ?? Assets.Create<ItemsSceneConfigSO>("Items_Scene_Config");
            Scene = Assets.StartScene(p_database, Config, out ProjectContainer project);
            Project = project;
            Player = (ObjectContainer)project.Player;
        }

        public ItemsSceneConfigSO Config { get; }
        public SceneContainer Scene { get; }
        public ProjectContainer Project { get; }
        public ObjectContainer Player { get; }

        public T Get<T>() where T : class => Scene.GetElement<T>(true);

        /// <summary>
        /// One frame that moves the game clock by the given minutes.
        /// </summary>
        public void PassMinutes(float p_minutes) => PlayerLoop.Frame(p_minutes);

        public void Dispose()
        {
            UnityEngine.Object.Destroy(Scene.gameObject);
            UnityEngine.Object.Destroy(Player.GameObject);
        }
    }
}
