using Actors;
using Game;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the scenes as the editor would load them, with fields set as in the inspector, and registers
    /// them under the names of Scenes.Existing.
    /// </summary>
    public static class SceneBuilder
    {
        public const int ItemsLayer = 8;
        public const int PlayersLayer = 9;
        public const float ArenaRadius = 8;
        public const int SpawnerCount = 20;

        static readonly List<GameObject> _Built = new List<GameObject>();

        public static void Register()
        {
            SceneManager.Register(Scenes.Existing.FRAME.ToString(), BuildFrame);
            SceneManager.Register(Scenes.Existing.MENU.ToString(), Wake);
            SceneManager.Register(Scenes.Existing.GAME.ToString(), BuildGame);
        }

        #region Scenes
        static void BuildFrame()
        {
            Create("Director", new Vector2(), 0).AddComponent<Director>();
            Wake();
        }

        /// <summary>
        /// The arena: spawners around the edge facing in, the factory and its prefabs, the Receiver, the EndZone in
        /// the middle, two players on either side and their scores.
        /// </summary>
        static void BuildGame()
        {
            ObjectFactory factory = Create("ObjectFactory", new Vector2(), 0).AddComponent<ObjectFactory>();
            factory.SmallObjectPrefabs = new List<ObjectBase> { Item("Small item", 0.3f, 1) };
            factory.BigObjectPrefabs = new List<ObjectBase> { Item("Big item", 0.6f, 3) };
            factory.Spawners = new List<ObjectSpawner>();
            for (int i = 0; i < SpawnerCount; i++)
            {
                float angle = i * 360f / SpawnerCount;
                double radians = angle * Math.PI / 180;
                Vector2 position = new Vector2((float)Math.Sin(radians), -(float)Math.Cos(radians)) * ArenaRadius;
                factory.Spawners.Add(Create("Spawner " + i, position, angle).AddComponent<ObjectSpawner>());
            }

            Receiver receiver = Create("Receiver", new Vector2(), 0).AddComponent<Receiver>();

            GameObject endZone = Create("EndZone", new Vector2(), 0);
            CircleCollider2D zone = endZone.AddComponent<CircleCollider2D>();
            zone.isTrigger = true;
            zone.radius = 1.5f;
            endZone.AddComponent<EndZone>().Receiver = receiver;

            for (int num = 1; num <= 2; num++)
            {
                GameObject score = Create("Score " + num, new Vector2(), 0);
                score.AddComponent<Text>();
                score.AddComponent<ScoreText>().PlayerToDisplay = CreatePlayer(num, new Vector2(num == 1 ? -3 : 3, 0));
            }
            Wake();
        }
        #endregion

        #region Objects
        static Player CreatePlayer(int num, Vector2 position)
        {
            GameObject body = Create("Player " + num, position, 0);
            body.layer = PlayersLayer;
            body.AddComponent<Rigidbody2D>();
            body.AddComponent<CircleCollider2D>().radius = 0.5f;
            body.AddComponent<FixedJoint2D>().enabled = false;
            body.AddComponent<Animator>();
            Player player = body.AddComponent<Player>();
            player.PlayerNum = num;
            player.Speed = 4;
            player.WhatIsAnObject = 1 << ItemsLayer;
            player.WhatIsAPlayer = 1 << PlayersLayer;

            // Just ahead of the collider, so the player's rays do not hit itself.
            player.RaycastStartPoint = Create("RaycastStartPoint", position, 0).transform;
            player.RaycastStartPoint.SetParent(body.transform);
            player.RaycastStartPoint.localPosition = new Vector3(0, 0.55f, 0);
            return player;
        }

        /// <summary>
        /// An item prefab: inactive, as assets are, so it gets no messages until the factory clones it.
        /// </summary>
        static ObjectSmall Item(string name, float radius, int value)
        {
            GameObject item = new GameObject(name);
            item.SetActive(false);
            item.layer = ItemsLayer;
            item.AddComponent<Rigidbody2D>();
            item.AddComponent<CircleCollider2D>().radius = radius;
            ObjectSmall small = item.AddComponent<ObjectSmall>();
            small.Value = value;
            small.CompleteStopProgression = AnimationCurve.Linear(0, 1, 1, 0);
            return small;
        }

        /// <summary>
        /// Built inactive, so that every field is set before the scene wakes.
        /// </summary>
        static GameObject Create(string name, Vector2 position, float angle)
        {
            GameObject gameObject = new GameObject(name);
            gameObject.SetActive(false);
            gameObject.transform.position = position;
            gameObject.transform.rotation = Quaternion.Euler(0, 0, angle);
            _Built.Add(gameObject);
            return gameObject;
        }

        static void Wake()
        {
            foreach (GameObject gameObject in _Built)
            {
                gameObject.SetActive(true);
            }
            _Built.Clear();
        }
        #endregion
    }
}
