/*
 * Checks the world streamer end to end: a world with one area and one tree item is streamed around
 * a viewer, and pooled instances are reused rather than rebuilt. StreamingApp starts an app with
 * the streamer addon, and TreeWorld builds the world inactive and switches it on last. The tests
 * move the viewer and wait for the item's IsLoaded to flip. A last test exercises the prefab
 * pool's instance limit on its own.
 */
using System.Collections.Generic;
using System.Linq;
using GameLibrary.World.Streamer.Addons.Config;
using GameLibrary.World.Streamer.Implementation;
using PathologicalGames;
using Tests.Helpers;
using UnityEngine;
using Xunit;

namespace Tests.World
{
    /// <summary>
    /// J32: the world streamer spawns pooled items near the viewer and despawns them when it walks away
    /// </summary>
    public class StreamingTests : PlayerTest
    {
        private static GameLibrary.Core.App.GameApp StreamingApp()
        {
            var config = ScriptableObject.CreateInstance<WorldStreamerBackendAddonConfig>();
            config.StreamPosition = ScriptableObject.CreateInstance<RunTimeStreamPosition>();
            // UpdateDelayInSeconds sets the streamer's update interval at 0.1 s; the waits below
            // allow 60 steps for each change to show.
            config.UpdateDelayInSeconds = 0.1f;
            return CreateApp(config);
        }

        /// <summary>
        /// A world with one area holding one tree, 50 m ahead
        /// </summary>
        private static ItemStreamer TreeWorld()
        {
            var prefab = new GameObject("TreePrefab");
            // The prefab is kept inactive, so it is never a live tree in the scene itself.
            prefab.SetActive(false);
            var tree = ScriptableObject.CreateInstance<StreamedObject>();
            tree.name = "Tree";
            tree.Prefab2Use = prefab;
            tree.PreloadAmount = 1;

            var world = new GameObject("World");
            // The world is built inactive and enabled last, so the streamer components start with
            // their objects and references already set.
            world.SetActive(false);
            world.AddComponent<WorldStreamer>().AvailableObjects = new List<StreamedObject> { tree };
            var area = new GameObject("Area");
            area.transform.SetParent(world.transform);
            area.AddComponent<AreaStreamer>().Radius = 20f;
            var spot = new GameObject("Tree1");
            spot.transform.SetParent(area.transform);
            spot.transform.position = new Vector3(0f, 0f, 50f);
            var item = spot.AddComponent<ItemStreamer>();
            item.StreamedObject = tree;
            world.SetActive(true);
            return item;
        }

        [Fact]
        public void ViewerWalkingAwayDespawnsIntoThePoolAndBackSpawnsTheSameInstance()
        {
            RunUntilReady(StreamingApp());
            var item = TreeWorld();
            var spot = item.gameObject;

            var viewer = new GameObject("Viewer").AddComponent<RunTimeStreamerViewer>();
            Assert.True(Host.RunUntil(() => item.IsLoaded, 60));
            var instance = Child(spot);
            Assert.True(instance.gameObject.activeSelf);
            Assert.Equal(new Vector3(0f, 0f, 50f), instance.position);

            // Moving the viewer 1000 m away unloads the item. Its instance is deactivated and put
            // back under the Tree pool's transform.
            viewer.transform.position = new Vector3(0f, 0f, 1000f);
            Assert.True(Host.RunUntil(() => !item.IsLoaded, 60));
            Assert.False(instance.gameObject.activeSelf);
            Assert.Equal(PoolManager.Pools["Tree"].transform, instance.parent);

            viewer.transform.position = Vector3.zero;
            Assert.True(Host.RunUntil(() => item.IsLoaded, 60));
            // On return the same instance comes back and the pool still counts one, so it was
            // reused, not created anew.
            Assert.Same(instance, Child(spot));
            Assert.Equal(1, PoolManager.Pools["Tree"].prefabPools.Single().totalCount);
        }

        [Fact]
        public void AWorldAndViewerSetWhileTheAddonInitializesAreStreamedAndReleased()
        {
            var app = StreamingApp();
            // One 0.1 s step lets the addon start initializing. The world and viewer are created
            // before it is ready and are still expected to stream.
            Host.Step(0.1f);
            var item = TreeWorld();
            new GameObject("Viewer").AddComponent<RunTimeStreamerViewer>();
            RunUntilReady(app);

            Assert.True(Host.RunUntil(() => item.IsLoaded, 60));
            Assert.True(Child(item.gameObject).gameObject.activeSelf);
            // Disabling the world object, two levels above the item, is expected to remove the
            // Tree pool.
            item.transform.parent.parent.gameObject.SetActive(false);
            Assert.False(PoolManager.Pools.ContainsKey("Tree"));
        }

        private static Transform Child(GameObject _parent)
        {
            // Single throws unless the spot has exactly one descendant. Inactive ones count, so a
            // deactivated instance is still found.
            return _parent.GetComponentsInChildren<Transform>(true).Single(t => t != _parent.transform);
        }

        [Fact]
        public void APrefabPoolAtItsLimitReusesTheOldestOnlyWhenFifo()
        {
            var prefab = new GameObject("Box");
            var pool = PoolManager.Pools.Create("Boxes", new GameObject("Boxes"));
            // Two instances are preloaded and the limit is two, so the pool holds at most two.
            var boxes = new PrefabPool(prefab.transform) { preloadAmount = 2, limitInstances = true, limitAmount = 2 };
            pool.CreatePrefabPool(boxes);
            Assert.Equal(2, boxes.totalCount);

            var first = pool.Spawn(prefab, null);
            pool.Spawn(prefab, null);
            // With both instances in use and the limit on, a third spawn returns null.
            Assert.Null(pool.Spawn(prefab, null));

            boxes.limitFIFO = true;
            // With limitFIFO on, the oldest spawned instance, first, is taken back and handed out
            // again, and the total stays at 2.
            Assert.Same(first, pool.Spawn(prefab, null));
            Assert.Equal(2, boxes.totalCount);
        }
    }
}
