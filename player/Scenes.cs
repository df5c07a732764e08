// The game's scenes: each scene's name and the root objects it holds, and the builder that makes them
// as Unity loads a scene (all objects and components first, empty serialized fields filled, then activated).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static class Scenes
    {
        /// <summary>
        /// Roots every game scene after the boot scene holds (each scene adds its camera). SaveData
        /// is read again by each scene's copy; MainManager keeps its first copy and SoundManager the
        /// one made DontDestroyOnLoad, so their later copies only count when the player starts in
        /// that scene. SpriteAtlasHolder sits on the SoundManager object: the server atlases added
        /// during AssetLoad must outlive the scene. A lack window, wherever a scene holds one, has an
        /// object for each BuyManager.CurrencyType that can run short (None is no currency).
        /// </summary>
        private static readonly string[] Common =
        {
            "SaveData LackWindow.currencyObjects=5", "SoundManager+SpriteAtlasHolder", "MainManager", "EventSystem", "CoroutineManager", "LoadingWindow",
        };

        /// <summary>
        /// Build order (index = build index) and roots. An entry is `Type[+Type...] [field=value ...]`:
        /// one object named after the first type, carrying those components, with those serialized
        /// values; a component field's value names the type of the prefab it holds (a GameObject field's, the
        /// component its object carries), an event's the
        /// `Type.Method` listeners wired to it; `Type.field=N` gives
        /// an array the code indexes by a fixed count N placeholders wherever Type is; `field.member=value`
        /// (field one of the root's) sets a value of the prefab that field holds (`field.part.member` one
        /// further in; `field.active=false` leaves that object off; an event's value its listeners); `field/Child=Type`
        /// gives the object in that field a child of that name carrying that component, as its prefab
        /// does, and `field/..=Name` puts it under a parent of that name; `active=false` leaves the
        /// object off until the code turns it on. Roots start in the table's order, so a root that the
        /// script execution order starts first stands first (CreateFurniture, whose Start makes the
        /// loaders that HouseManager's and StudioManager's Start use). Types are found by name at run
        /// time; a missing one is skipped with a note. Windows that several roots' fields name are
        /// roots themselves, so those fields share one. Named in the code but left out, as nothing of
        /// theirs exists: "GameSetting" and "StageSelect" (EscapeManager overrides).
        /// </summary>
        private static readonly List<KeyValuePair<string, string[]>> Table = new List<KeyValuePair<string, string[]>>
        {
            Scene("AssetLoad", new[] { "SoundManager+SpriteAtlasHolder", "MainManager", "EventSystem", "Camera", "AssetLoadManager" }),
            Scene("Title", Common, "Camera", "TitleManager", "ExitDialog", "TakeoverRegisterWindow", "TakeoverTransferWindow",
                "FeedBackManager", "MarketInduction", "IncentiveManager2", "AppsFlyerCustom", "SecondRateDialog", "Text+LocalizationUGUI", "ButtonSound"),
            Scene("House", Common, "Camera+TouchEventCamera orthographicSize=640", "CreateFurniture buildingBase.posUpdateFlag=true",
                "HouseManager catBase=HouseCatManager",
                "CatStrokeGauge uiCamera.orthographicSize=640",
                "MainTutorial startEvent=CatVisualDictionaryWindow.InitializeMainTutorial"
                + " finishEvent=HouseManager.FinishTutorial,CatVisualDictionaryWindow.FinishMainTutorial",
                "EmptyCollision+BoxCollider targetCamera.orthographicSize=640", "HouseFooter", "HouseMenuWindow", "CommonFooter",
                "GachaWindow GachaTypeNode.buttonObjects=2 GachaTypeNode.buttonTexts=2 GachaTypeNode.buttonCurencyImages=2 GachaTypeNode.buttonPriceTexts=2",
                "CoinShop", "DiamondShop", "EventManager", "LimitedCatWindow", "GetPadPointWindow", "ShareResultWindow",
                "CatVisualDictionaryWindow", "CouplingWindow", "CatPutAwayWindow finishAction=CouplingWindow.Placement",
                "CatSaleWindow finishAction=CouplingWindow.SetName", "CatStatusWindow", "CatSizeWindow",
                "CatNameInputWindow", "ConvertWindow", "NewsManager", "HelpWindow", "AdBanner", "AdLoading",
                "FriendWindow unapproveNoticeText/..=unapproveNotice",
                "ProfileWindow", "BadgeChangeWindow", "SupportRewardWindow", "UINoticeSupporter", "UINotice _uiNoticeType=All",
                "UINotice _uiNoticeType=UnreadNews _allCount=true", "UINotice _uiNoticeType=FinishCoupling _allCount=true",
                "UINotice _uiNoticeType=GrowthBaby _allCount=true", "UINotice _uiNoticeType=UnapprovedFriend _allCount=true",
                "StorageWindow", "SelectBuilding", "SelectBack", "ToyPolishWindow", "CollectionWindow"),
            Scene("Studio", Common, "Camera+TouchEventCamera orthographicSize=640", "CreateFurniture useFlag=Studio buildingBase.posUpdateFlag=true buildingBase.isHouse=false",
                "StudioManager", "StudioFooter", "CommonFooter", "StudioScreenShotManager cameraQuad=Renderer",
                "GetPadPointWindow", "ShareResultWindow", "CatPutAwayWindow finishAction=CouplingWindow.Placement",
                "CatSaleWindow finishAction=CouplingWindow.SetName", "EscapeManager sceneName=House",
                "StudioTutorial", "StorageWindow", "SelectBuilding", "SelectBack", "CatVisualDictionaryWindow",
                "CouplingWindow", "DressUpWindow", "CatStatusWindow", "CatSizeWindow", "CatNameInputWindow"),
            Scene("PuzzleSelect", Common, "Camera", "PuzzleSelectManager PuzzleSelectStageGroup.stageNodes=100", "CommonFooter", "PuzzleStageSelectFooter", "EscapeManager sceneName=House"),
            Scene("PuzzleStage", Common, "Camera", "StageModeManager+RectTransform colorIconOriginal/Image=Image colorIconOriginal/Text=Text restHammerText/..=Count"
                + " restColorHammerText/..=Count restShuffleLabel/..=Count ticketPlusNum/..=Plus clearBlockA.active=false clearBlockB.active=false clearBlockC.active=false"
                + " plateIcon.active=false enemyIcon.active=false flowerIcon.active=false ribbonIcon.active=false loopPlateIcon.active=false cloverIcon.active=false"
                + " colorIconOriginal.active=false menuWindow.closeCompleteEvent=StageModeManager.StopFinishWindowClose"
                + " lackWindow.window.closeCompleteEvent=StageModeManager.StopFinishCheckWindow", "BlockManager",
                "Effect effectLevel=[{\"combo\":2,\"spriteName\":\"efect_5\"},{\"combo\":4,\"spriteName\":\"efect_6\"}]", "ResultWindow active=false",
                "PuzzleStageMenuWindow", "BlockEffectManager", "EnemyExplosion active=false",
                "GetPadPointWindow", "ShareResultWindow"),
            Scene("EventSelect", Common, "Camera", "EventSelectManager PuzzleSelectStageGroup.stageNodes=100 EventSelectReadyWindow.boostCheckObjects=2"
                + " EventSelectReadyWindow.boostPriceTexts=2 EventSelectReadyWindow.starObjects=3 EventHelpWindow.helpObjects=3"),
            Scene("EventStage", Common, "Camera", "StageModeManager+RectTransform resultWindow=EventStageResultWindow colorIconOriginal/Image=Image"
                + " colorIconOriginal/Text=Text restHammerText/..=Count restColorHammerText/..=Count restShuffleLabel/..=Count ticketPlusNum/..=Plus"
                + " clearBlockA.active=false clearBlockB.active=false clearBlockC.active=false plateIcon.active=false enemyIcon.active=false flowerIcon.active=false"
                + " ribbonIcon.active=false loopPlateIcon.active=false cloverIcon.active=false colorIconOriginal.active=false"
                + " menuWindow.closeCompleteEvent=StageModeManager.StopFinishWindowClose lackWindow.window.closeCompleteEvent=StageModeManager.StopFinishCheckWindow", "BlockManager",
                "Effect effectLevel=[{\"combo\":2,\"spriteName\":\"efect_5\"},{\"combo\":4,\"spriteName\":\"efect_6\"}]", "EventStageResultWindow active=false",
                "PuzzleStageMenuWindow", "BlockEffectManager",
                "GetPadPointWindow", "ShareResultWindow"),
            Scene("ContestSelect", Common, "Camera", "ContestSelectManager+RectTransform", "ContestSelectHeader", "CommonFooter", "ContestSelectFooter",
                "EscapeManager sceneName=House"),
            Scene("ContestStage", Common, "Camera+TouchEventCamera", "ContestStageManager", "ContestStageFooterList",
                "ContestStageThemeWindow ContestStageThemeWindow.catNodes=3 ContestStageThemeWindow.toyNodes=3",
                "ContestStageResultWindow ContestStageResultWindow.rankImages=3", "CreateFurniture isContest=true buildingBase.posUpdateFlag=true",
                "StorageWindow isContest=true", "SelectBuilding", "SelectBack", "CatVisualDictionaryWindow", "GetPadPointWindow", "ShareResultWindow", "EscapeManager sceneName=ContestSelect"),
            Scene("AssetBundleSample", new[] { "AssetBundleSample" }),
            Scene("AssetBundleManagerSample", new[] { "AssetBundleManagerSample" }),
            Scene("TakeoverSample", new[] { "TakeoverSample" }),
        };

        /// <summary>
        /// Parts that a prefab carries on its own object rather than on a child (Placeholders.OnHolder).
        /// </summary>
        private static readonly string[] PrefabParts = { "FurnitureManager.stationaryMove" };

        public static List<string> Names
        {
            get { return Table.Select(s => s.Key).ToList(); }
        }

        private static readonly HashSet<string> noted = new HashSet<string>();

        private static KeyValuePair<string, string[]> Scene(string name, string[] common, params string[] roots)
        {
            return new KeyValuePair<string, string[]>(name, common.Concat(roots).ToArray());
        }

        /// <summary>
        /// Builds scene `name` (Engine.BuildScene; the old scene is already unloaded): every object and
        /// component first, then the empty fields filled, then all activated (Awake, OnEnable).
        /// </summary>
        public static void Build(string name)
        {
            Engine.Output("Scene: " + name);
            string[] roots = Table.Where(s => s.Key == name).Select(s => s.Value).FirstOrDefault();
            if (roots == null)
            {
                Note("no scene " + name + " in the table; the scene is empty");
                return;
            }
            // A scene's table entries hold for that scene only (PuzzleStage's result window is no EventStage one).
            Placeholders.Kinds.Clear();
            Placeholders.Counts.Clear();

            Placeholders.OnHolder.UnionWith(PrefabParts);
            var objects = new List<GameObject>();
            var inner = new List<Tuple<Component, string, string, string>>();
            var children = new List<KeyValuePair<Component, string>>();
            var inactive = new List<GameObject>();
            foreach (string entry in roots)
            {
                string[] parts = entry.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                GameObject go = null;
                foreach (string typeName in parts[0].Split('+'))
                {
                    Type type = FindType(typeName, true);
                    if (type == null || type.IsAbstract)
                    {
                        Note(name + ": " + typeName + (type == null ? " is not in the build" : " is abstract") + ", skipped");
                        continue;
                    }
                    bool firstType = go == null;
                    if (go == null)
                    {
                        go = new GameObject(type.Name);
                        go.SetActive(false);
                        objects.Add(go);
                    }
                    Component component = go.AddComponent(type);
                    // The values are the first type's.
                    foreach (string pair in firstType ? parts.Skip(1) : new string[0])
                    {
                        int eq = pair.IndexOf('=');
                        if (pair == "active=false")
                        {
                            inactive.Add(go);
                            continue;
                        }
                        if (pair.Substring(0, eq).Contains('/'))
                        {
                            children.Add(new KeyValuePair<Component, string>(component, pair));
                            continue;
                        }
                        int dot = pair.IndexOf('.');
                        if (dot > 0 && dot < eq && type.GetField(pair.Substring(0, dot), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
                        {
                            inner.Add(Tuple.Create(component, pair.Substring(0, dot), pair.Substring(dot + 1, eq - dot - 1), pair.Substring(eq + 1)));
                            continue;
                        }
                        if (dot > 0 && dot < eq)
                        {
                            // `Type.field=N`: that array field of every placeholder of that type holds N.
                            FieldInfo array = FindType(pair.Substring(0, dot), false).GetField(pair.Substring(dot + 1, eq - dot - 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                            Placeholders.Counts[array] = int.Parse(pair.Substring(eq + 1));
                            continue;
                        }
                        FieldInfo field = type.GetField(pair.Substring(0, eq), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        if (field != null && (typeof(Component).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(GameObject)))
                        {
                            // Keyed as the declaring type reflects it, as the placeholders walk the fields.
                            Placeholders.Kinds[field.DeclaringType.GetField(field.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)] = FindType(pair.Substring(eq + 1), true);
                            continue;
                        }
                        if (field != null && field.FieldType == typeof(UnityEngine.Events.UnityEvent))
                        {
                            // Unity makes every serialized event, one the code leaves null too.
                            var listeners = (UnityEngine.Events.UnityEvent)field.GetValue(component) ?? new UnityEngine.Events.UnityEvent();
                            field.SetValue(component, listeners);
                            Wire(listeners, pair.Substring(eq + 1));
                            continue;
                        }
                        Commands.SetMember(component, pair.Substring(0, eq), pair.Substring(eq + 1));
                    }
                }
                if (go != null && go.GetComponent<Camera>() != null)
                {
                    go.tag = "MainCamera";
                    // In front of the sprites it looks at, whose z follows their height (-30 to 30).
                    go.transform.position = new Vector3(0f, 0f, -100f);
                }
            }

            foreach (GameObject go in objects)
            {
                Placeholders.Fill(go, objects.ToArray());
            }
            // `field.member=value` (field one of the root's): a value of the prefab it holds, set once the placeholders exist;
            // `field.part.member=value` one further in; `active` turns that object on or off, an event gets the listeners.
            foreach (var entry in inner)
            {
                object prefab = entry.Item1.GetType().GetField(entry.Item2, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(entry.Item1);
                string[] path = entry.Item3.Split('.');
                foreach (string part in path.Take(path.Length - 1))
                {
                    prefab = prefab.GetType().GetField(part, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(prefab);
                }
                if (path.Last() == "active")
                {
                    ((GameObject)prefab).SetActive(bool.Parse(entry.Item4));
                }
                else if (prefab.GetType().GetField(path.Last())?.GetValue(prefab) is UnityEngine.Events.UnityEvent wired)
                {
                    Wire(wired, entry.Item4);
                }
                else
                {
                    Commands.SetMember(prefab, path.Last(), entry.Item4);
                }
            }
            foreach (KeyValuePair<Component, string> child in children)
            {
                // field/Child=Type: the object in that field holds a child of that name carrying that component;
                // field/..=Name: it sits under a parent of its own of that name.
                string[] parts = child.Value.Split('=', '/');
                object holder = child.Key.GetType().GetField(parts[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(child.Key);
                GameObject go = holder as GameObject ?? ((Component)holder).gameObject;
                GameObject added = new GameObject(parts[parts[1] == ".." ? 2 : 1]);
                added.transform.SetParent(parts[1] == ".." ? go.transform.parent : go.transform, false);
                if (parts[1] == "..")
                {
                    go.transform.SetParent(added.transform, false);
                }
                else
                {
                    added.AddComponent(FindType(parts[2], true));
                }
            }
            foreach (GameObject go in objects.Except(inactive))
            {
                go.SetActive(true);
            }
        }

        /// <summary>
        /// The inspector's listeners of an event: `Type.Method,…`.
        /// </summary>
        private static void Wire(UnityEngine.Events.UnityEvent wired, string calls)
        {
            foreach (string call in calls.Split(','))
            {
                wired.AddListener(() => Call(call));
            }
        }

        /// <summary>
        /// A listener the inspector wires to an event: `Type.Method` (public or not) on the scene's live object of that type.
        /// </summary>
        private static void Call(string call)
        {
            int dot = call.LastIndexOf('.');
            UnityEngine.Object target = UnityEngine.Object.FindObjectOfType(FindType(call.Substring(0, dot), true));
            if (target != null)
            {
                target.GetType().GetMethod(call.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(target, null);
            }
        }

        /// <summary>
        /// The game's types are only reached by name, so its assembly is loaded by hand.
        /// </summary>
        public static void LoadGameAssembly()
        {
            try
            {
                Assembly.Load(new AssemblyName("Game"));
            }
            catch (Exception e)
            {
                Note("the game assembly is not loaded: " + e.Message);
            }
        }

        /// <summary>
        /// A type by full or simple name over the loaded assemblies: an exact full name first, then a
        /// simple name, preferring components and the global namespace (the game's own classes).
        /// </summary>
        public static Type FindType(string name, bool componentOnly)
        {
            var types = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(a =>
                {
                    try
                    {
                        return a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        return e.Types.Where(t => t != null).ToArray();
                    }
                })
                .Where(t => !componentOnly || typeof(Component).IsAssignableFrom(t))
                .ToList();
            string dotted = name.Replace('+', '.');
            return types.FirstOrDefault(t => t.FullName != null && t.FullName.Replace('+', '.') == dotted)
                ?? types.Where(t => t.Name == name)
                    .OrderBy(t => typeof(Component).IsAssignableFrom(t) ? 0 : 1)
                    .ThenBy(t => string.IsNullOrEmpty(t.Namespace) ? 0 : 1)
                    .FirstOrDefault();
        }

        private static void Note(string text)
        {
            if (noted.Add(text))
            {
                Console.Error.WriteLine("note: " + text);
            }
        }
    }
}
