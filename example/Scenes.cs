// What the game's scene and prefab files would hold, built in code: the Shop and Level scenes, the two
// level prefabs, the guard, the bullet, the grenade and the corpses. Sprites are blank placeholders
// and clips are named placeholders.
using System.Collections.Generic;
using Host;
using Pathfinding;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Example
{
    public static class Scenes
    {
        /// <summary>
        /// Guards sit on layer 8 and pickups and projectiles on layer 9; the masks built in Guard
        /// and Level clear these bits so sight, shots or the laser pass through what lies on them.
        /// </summary>
        public const int LayerGuard = 8, LayerTrigger = 9;
        /// <summary>
        /// Prefabs made by Setup and read by the scene builders, so Setup must run before any scene
        /// is loaded.
        /// </summary>
        static GameObject[] levels;
        static GameObject bullet, grenade, grenadeSmoke, guard;

        /// <summary>A fresh engine with empty PlayerPrefs, the scenes registered and the prefabs made.</summary>
        public static void Setup(bool android = false)
        {
            // Reset comes first so the platform, registrations and prefabs below land in the fresh
            // engine; the static game result is replaced too, so none from an earlier Setup
            // carries over.
            Engine.Reset();
            Engine.platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
            GameController.gameResult = new GameController.GameResult();
            Engine.RegisterScene("Shop", Shop);
            Engine.RegisterScene("Level", Level);
            bullet = Engine.Prefab(() => Projectile("bullet", 100));
            grenade = Engine.Prefab(() => Projectile("grenade", 60));
            // The smoke is built as a root Weapon with no bullet (price 80, cartridges price 20,
            // speed 1, capacity 3, damage 0); Common only hands its transform to
            // Weapons.grenadeSmoke.
            grenadeSmoke = Engine.Prefab(() => NewWeapon("grenadeSmoke", null, "Дым", 80, 20, 1, 3, 0, null).gameObject);
            guard = Engine.Prefab(Guard);
            // This order is the level order: index 0 is the timed level, index 1 the walled one;
            // Common gives the array to GameController.levelPrefs.
            levels = new[] { Engine.Prefab(TimedLevel), Engine.Prefab(WalledLevel) };
        }

        /// <summary>
        /// Sprites carry only a name, pivot (8, 8) and one pixel per world unit, the same one pixel
        /// per unit that Level gives the PixelPerfectCamera.
        /// </summary>
        static Sprite Art(string name) { return new Sprite { name = name, pivot = new Vector2(8, 8), pixelsPerUnit = 1 }; }

        /// <summary>
        /// Clips default to half a second; the two music tracks get 30 and 40.
        /// </summary>
        static AudioClip Clip(string name, float length = 0.5f) { return new AudioClip { name = name, length = length }; }

        /// <summary>
        /// The parent is set before localPosition, so x and y are relative to it, or world
        /// coordinates when parent is null.
        /// </summary>
        static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>
        /// offsetMax is set to (width, height), 100 by 100 unless given, as for the shop's 1200 by
        /// 600 viewport and content.
        /// </summary>
        static GameObject Ui(string name, GameObject parent, float width = 100, float height = 100)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.parent = parent == null ? null : parent.transform;
            ((RectTransform)go.transform).offsetMax = new Vector2(width, height);
            return go;
        }

        static T Add<T>(string name, GameObject parent) where T : Component { return Ui(name, parent).AddComponent<T>(); }

        static Text Label(string name, GameObject parent, string text = "")
        {
            Text label = Add<Text>(name, parent);
            label.text = text;
            return label;
        }

        /// <summary>
        /// An Image plus Button; the listener and the child caption named Text are added only when
        /// given.
        /// </summary>
        static Button Click(string name, GameObject parent, UnityAction onClick = null, string text = null)
        {
            Button button = Add<Image>(name, parent).gameObject.AddComponent<Button>();
            if (onClick != null) button.onClick.AddListener(onClick);
            if (text != null) Label("Text", button.gameObject, text);
            return button;
        }

        /// <summary>
        /// isOn is set before the listener is added, so building the switch does not call onChange.
        /// </summary>
        static Toggle Switch(string name, GameObject parent, UnityAction<bool> onChange)
        {
            Toggle toggle = Add<Toggle>(name, parent);
            toggle.isOn = true;
            toggle.onValueChanged.AddListener(onChange);
            return toggle;
        }

        static Transform Panel(GameObject parent, string name)
        {
            GameObject panel = Ui(name, parent);
            panel.AddComponent<Animator>();
            Label("Text", panel);
            return panel.transform;
        }

        /// <summary>
        /// Trigger boxes serve pickups and projectiles, solid ones the characters and the wall.
        /// </summary>
        static void Box(GameObject go, float width, float height, bool trigger)
        {
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.isTrigger = trigger;
        }

        /// <summary>A pickup or another trigger of the level, on the layer that no sight or aim stops at.</summary>
        static T Trigger<T>(string name, GameObject level, float x, float y) where T : Component
        {
            GameObject go = Make(name, level.transform, x, y);
            go.layer = LayerTrigger;
            go.AddComponent<SpriteRenderer>().sprite = Art(name);
            // Every pickup is an 8 by 8 trigger box.
            Box(go, 8, 8, true);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Weapon.Shoot reads this object's Rigidbody2D and Bullet and sets its velocity to the
        /// Bullet speed along the owner's facing: 100 for bullets, 60 for grenades.
        /// </summary>
        static GameObject Projectile(string name, float speed)
        {
            GameObject go = new GameObject(name);
            go.layer = LayerTrigger;
            go.AddComponent<SpriteRenderer>().sprite = Art(name);
            go.AddComponent<Rigidbody2D>();
            Box(go, 2, 2, true);
            go.AddComponent<Bullet>().speed = speed;
            return go;
        }

        static GameObject Corpse(string name)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<SpriteRenderer>().sprite = Art(name);
            // Cry clips are named after the corpse, e.g. guardCorpseCry1 and guardCorpseCry2.
            go.AddComponent<CharacterDie>().cries = new[] { Clip(name + "Cry1"), Clip(name + "Cry2") };
            return go;
        }

        /// <summary>A character with the parts Character.Init looks up.</summary>
        static T Fighter<T>(string name, float healthMax) where T : Character
        {
            GameObject go = new GameObject(name);
            // Legs, Body, Weapon and Fire each get a sprite, but only the last three get an
            // Animator.
            foreach (string part in new[] { "Legs", "Body", "Weapon", "Fire" })
                Make(part, go.transform).AddComponent<SpriteRenderer>().sprite = Art(part);
            foreach (string part in new[] { "Body", "Weapon", "Fire" })
                go.transform.Find(part).gameObject.AddComponent<Animator>();
            // The health bar sits 12 units above the centre, scaled to 50 by 2; its starting
            // sprite is also the ProgressBar's full sprite.
            GameObject health = Make("Health", go.transform, 0, 12);
            health.transform.localScale = new Vector3(50, 2, 1);
            health.AddComponent<SpriteRenderer>().sprite = Art("healthFull");
            ProgressBar bar = health.AddComponent<ProgressBar>();
            bar.progressFull = health.GetComponent<SpriteRenderer>().sprite;
            bar.progressMiddle = Art("healthMiddle");
            bar.progressLow = Art("healthLow");
            go.AddComponent<Rigidbody2D>();
            Box(go, 16, 16, false);
            T character = go.AddComponent<T>();
            character.healthMax = healthMax;
            // BulletPos is 12 units ahead on x, the same offset NewWeapon gives every weapon's
            // bulletPosition.
            character.bulletPos = Make("BulletPos", go.transform, 12, 0).transform;
            // Each fighter gets its own corpse prefab, named after it plus Corpse.
            character.diePref = Engine.Prefab(() => Corpse(name + "Corpse"));
            return character;
        }

        static GameObject Guard()
        {
            Enemy enemy = Fighter<Enemy>("guard", 30);
            enemy.tag = "Security";
            enemy.gameObject.layer = LayerGuard;
            enemy.gameObject.AddComponent<Seeker>();
            enemy.speed = 15;
            // An empty array rather than null for a guard with no route; WalledLevel gives one
            // guard two waypoints.
            enemy.waypoints = new Transform[0];
            // 1 << 8 is 256 and 1 << 9 is 512; shift binds tighter than |, so the complement of
            // 768 keeps every layer but the guard and trigger ones, and guards see and shoot past
            // each other and past pickups.
            enemy.maskLook = enemy.maskCanShoot = ~(1 << LayerGuard | 1 << LayerTrigger);
            return enemy.gameObject;
        }

        /// <summary>
        /// Stats go straight onto the Weapon, and a null weapons parent makes a root object; the
        /// name is also the PlayerPrefs key prefix, e.g. pistol_bought and pistol_cartridges.
        /// </summary>
        static Weapon NewWeapon(string name, GameObject weapons, string displayName, int price, int cartridgesPrice, int speed,
            int capacity, float damage, GameObject bulletPref, bool isAuto = false, bool unlimited = false)
        {
            Weapon weapon = Make(name, weapons == null ? null : weapons.transform).AddComponent<Weapon>();
            weapon.displayName = displayName;
            weapon.Icon = Art(name);
            weapon.price = price;
            weapon.cartridgesPrice = cartridgesPrice;
            weapon.speed = speed;
            weapon.capacity = capacity;
            weapon.damage = damage;
            weapon.bulletPref = bulletPref;
            weapon.isAuto = isAuto;
            weapon.unlimitedCartridges = unlimited;
            // Every weapon starts with body state 2 and weapon state 1; Common sets the grenade's
            // body state to 0.
            weapon.bodyState = 2;
            weapon.weaponState = 1;
            weapon.firePosition = new Vector3(16, 0, 0);
            weapon.bulletPosition = new Vector3(12, 0, 0);
            return weapon;
        }

        /// <summary>What both scenes hold: the game controller and its sound, the weapons, a camera,
        /// the event system and the health kit.</summary>
        static (Weapons, ShopItem, Camera) Common()
        {
            // Shop and Level each call this, so each builds its own controller, weapons, camera
            // and health kit.
            GameObject game = new GameObject("GameController");
            GameController controller = game.AddComponent<GameController>();
            controller.levelPrefs = levels;
            AudioController sound = controller.sound = game.AddComponent<AudioController>();
            sound.soundSource = Make("Sound", game.transform).AddComponent<AudioSource>();
            sound.musicSource = Make("Music", game.transform).AddComponent<AudioSource>();
            sound.openDoorClip = Clip("openDoor");
            sound.success = Clip("success");
            sound.weaponRelease = Clip("weaponRelease");
            sound.weaponReload = Clip("weaponReload");
            sound.click = Clip("click");
            sound.shieldActivate = Clip("shieldActivate");
            sound.pickUpHealth = Clip("pickUpHealth");
            sound.backgrounds = new[] { Clip("trackCity", 30), Clip("trackNight", 40) };

            GameObject all = new GameObject("Weapons");
            Weapons weapons = all.AddComponent<Weapons>();
            // Unlimited, so Reload fills all 8 and Shoot never lowers the saved count; speed 2
            // gives timeFireLeft = 1 / 2 = 0.5 s between shots.
            weapons.pistol = NewWeapon("pistol", all, "Пистолет", 50, 10, 2, 8, 10, bullet, false, true);
            weapons.desertEagle = NewWeapon("desertEagle", all, "Desert Eagle", 150, 20, 2, 7, 25, bullet);
            weapons.shotGun = NewWeapon("shotGun", all, "Дробовик", 250, 25, 1, 6, 40, bullet);
            weapons.gun = NewWeapon("gun", all, "Винтовка", 300, 25, 3, 10, 15, bullet);
            // The last argument true makes uzi, AK-47, M16 and machine gun automatic.
            weapons.uzi = NewWeapon("uzi", all, "Uzi", 400, 30, 10, 25, 8, bullet, true);
            weapons.ak47 = NewWeapon("ak47", all, "AK-47", 500, 30, 8, 30, 15, bullet, true);
            weapons.m16 = NewWeapon("m16", all, "M16", 600, 30, 9, 30, 15, bullet, true);
            weapons.machineGun = NewWeapon("machineGun", all, "Пулемёт", 900, 50, 12, 100, 15, bullet, true);
            // Capacity 0 makes Shoot fire straight from the saved count; speed 4 leaves 0.25 s
            // between throws, and the projectile is the grenade prefab.
            weapons.grenade = NewWeapon("grenade", all, "Граната", 100, 20, 4, 0, 60, grenade);
            weapons.grenade.bodyState = 0;
            weapons.genesis = NewWeapon("genesis", all, "Щит", 200, 50, 0, 0, 0, null);
            weapons.grenadeSmoke = grenadeSmoke.transform;

            // The camera sits at x -300, over the walled level; orthographicSize 75 gives a view
            // 150 units tall, from y -75 to 75.
            GameObject view = Make("Main Camera", null, -300, 0);
            view.tag = "MainCamera";
            Camera camera = view.AddComponent<Camera>();
            camera.orthographicSize = 75;
            // Its Awake sets EventSystem.current, through which the pointer-over-UI flag is read.
            new GameObject("EventSystem").AddComponent<EventSystem>();

            ShopItem healthKit = Make("healthKit", null).AddComponent<ShopItem>();
            healthKit.displayName = "Аптечка";
            healthKit.price = 40;
            healthKit.icon = Art("healthKit");
            return (weapons, healthKit, camera);
        }

        static void Shop()
        {
            // Only weapons and healthKit are used here; Level uses the camera.
            var (weapons, healthKit, camera) = Common();
            GameObject ui = Ui("Shop", null);
            InterfaceShop shop = ui.AddComponent<InterfaceShop>();
            shop.priceWin = 100;
            shop.priceSecurityDie = 10;
            shop.panelInfo = Panel(ui, "panelInfo");
            shop.txtCoins = Label("txtCoins", ui);
            shop.scrollViewWeapons = Add<ScrollRect>("scrollViewWeapons", ui);
            GameObject viewport = Ui("Viewport", shop.scrollViewWeapons.gameObject, 1200, 600);
            GameObject content = Ui("Content", viewport, 1200, 600);
            shop.scrollViewWeapons.viewport = (RectTransform)viewport.transform;
            shop.scrollViewWeapons.content = (RectTransform)content.transform;
            // Cells of 200 by 250 with spacing 20 and padding 10: a 1200-wide row fits five tiles,
            // since 10 + 5 × 200 + 4 × 20 + 10 = 1100, while six would need 1320.
            GridLayoutGroup grid = content.AddComponent<GridLayoutGroup>();
            grid.padding = new RectOffset(10, 10, 10, 10);
            grid.spacing = new Vector2(20, 20);
            grid.cellSize = new Vector2(200, 250);

            // One tile per Weapons child in child order, ten from pistol to genesis; each holds an
            // image per stat and a label for each stat but Weapon.
            foreach (Transform child in weapons.transform)
            {
                GameObject tile = Tile("btn_" + child.name, content, out Transform title);
                ButtonWeapon button = tile.AddComponent<ButtonWeapon>();
                button.weapon = child.GetComponent<Weapon>();
                button.bkgActive = Art("tileActive");
                button.bkgInactive = Art("tile");
                // The tile's Button is wired to ButtonWeapon.OnButtonClick here, so a click on
                // btn_pistol reaches it.
                tile.GetComponent<Button>().onClick.AddListener(button.OnButtonClick);
                Add<Image>("imgCoin", title.gameObject);
                foreach (string stat in new[] { "Weapon", "Speed", "Capacity", "Damage", "Cartridges" })
                {
                    Add<Image>("img" + stat, tile);
                    if (stat != "Weapon") Label("txt" + stat, tile);
                }
            }
            GameObject kit = Tile("btn_healthKit", content, out Transform kitTitle);
            ButtonShopItem item = kit.AddComponent<ButtonShopItem>();
            item.shopItem = healthKit;
            item.bkgActive = Art("tileActive");
            item.bkgInactive = Art("tile");
            kit.GetComponent<Button>().onClick.AddListener(item.OnButtonClick);
            // The health kit's title is filled in here from its displayName.
            kitTitle.Find("txtTitle").GetComponent<Text>().text = healthKit.displayName;
            Label("txtCount", kit);

            // The bonus tile is a plain button with title and detail labels; hours is 2.
            Bonus bonus = Click("btn_bonus", content).gameObject.AddComponent<Bonus>();
            bonus.GetComponent<Button>().onClick.AddListener(bonus.OnClick);
            bonus.title = Label("title", bonus.gameObject);
            bonus.detail = Label("detail", bonus.gameObject, "Открыть");
            bonus.hours = 2;

            IAPButton store = Click("btn_coins_1000", content, null, "1000").gameObject.AddComponent<IAPButton>();
            store.productId = "coins_1000";
            // shop.OnPurchaseComplite listens to the purchase-complete event of the coins_1000
            // button.
            store.onPurchaseComplete.AddListener(shop.OnPurchaseComplite);

            // Captions such as Купить, Патроны and Играть are keys of Translater's table.
            shop.buttonBuy = Click("buttonBuy", ui, shop.OnButtonBuyClick, "Купить");
            Label("txtPrice", shop.buttonBuy.gameObject);
            shop.buttonBuyCartridges = Click("buttonBuyCartridges", ui, shop.OnButtonCartridgesBuyClick, "Патроны");
            Label("txtCartridges", shop.buttonBuyCartridges.gameObject);
            Label("txtPrice", shop.buttonBuyCartridges.gameObject);
            shop.buttonPlay = Click("buttonPlay", ui, shop.OnButtonPlayClick, "Играть");
            // Both switches start on without calling their handlers.
            shop.toggleSound = Switch("toggleSound", ui, shop.OnTriggerSoundChange);
            shop.toggleMusic = Switch("toggleMusic", ui, shop.OnTriggerMusicChange);
            shop.textCoinsItem = Label("textCoinsItem", ui);

            // The result panel has its own Animator and seven labels, three of them with fixed
            // captions.
            GameObject result = Ui("PanelGameResult", ui);
            result.AddComponent<Animator>();
            PanelGameResult panel = result.AddComponent<PanelGameResult>();
            panel.textKilledCount = Label("textKilledCount", result);
            panel.textKilledCoins = Label("textKilledCoins", result);
            panel.textVictoryPrice = Label("textVictoryPrice", result);
            panel.textTotalCoins = Label("textTotalCoins", result);
            panel.textKilled = Label("textKilled", result, "Убито");
            panel.textVictory = Label("textVictory", result, "Победа");
            panel.textTotal = Label("textTotal", result, "Итого");
        }

        /// <summary>A shop tile with its title panel, as ButtonWeapon and ButtonShopItem look it up.</summary>
        static GameObject Tile(string name, GameObject content, out Transform title)
        {
            GameObject tile = Click(name, content).gameObject;
            // title is handed back so the caller can add to the title panel, as the weapon tiles
            // add imgCoin.
            title = Ui("pnlTitle", tile).transform;
            Label("txtTitle", title.gameObject);
            Label("txtPrice", title.gameObject);
            return tile;
        }

        static void Level()
        {
            var (weapons, healthKit, camera) = Common();
            // Pixel snapping at one asset pixel per unit, matching Art's sprites.
            PixelPerfectCamera pixels = camera.gameObject.AddComponent<PixelPerfectCamera>();
            pixels.retroSnap = true;
            pixels.assetsPixelsPerUnit = 1;

            Player player = Fighter<Player>("Player", 100);
            player.tag = "Player";
            // Only bit 9 is cleared, so the laser stops at every layer but triggers, guards
            // included.
            player.maskLaser = ~(1 << LayerTrigger);
            player.gameObject.AddComponent<LineRenderer>();
            // LaserEndPos is a child of BulletPos, 100 further along, so 112 units ahead of the
            // player at unit scale.
            Make("LaserEndPos", player.bulletPos, 100, 0);
            GameObject body = player.transform.Find("Body").gameObject;
            body.AddComponent<CharacterGrenadeAnimEnd>();
            // The Body animator gets an event for State 4 after 0.5 s sending OnAnimEnd;
            // CharacterGrenadeAnimEnd was added to the same Body object just above.
            Engine.AddAnimationEvent(body.GetComponent<Animator>(), new Engine.AnimationEvent { parameter = "State", value = 4, delay = 0.5f, message = "OnAnimEnd" });
            Make("Shield", player.transform).AddComponent<MeshRenderer>().materials = new[] { new Material { name = "shield" } };
            foreach (Transform weapon in weapons.transform)
                weapon.GetComponent<Weapon>().owner = player;

            GameObject ui = Ui("Interface", null);
            Interface face = ui.AddComponent<Interface>();
            face.panelInfo = Panel(ui, "panelInfo");
            face.panelWeapon = Ui("panelWeapon", ui);
            face.panelWeaponSelect = Ui("panelWeaponSelect", face.panelWeapon);
            // One ToggleGroup holds the eight firearm toggles and the grenade toggle, so turning
            // one on turns the others off; the genesis toggle stays outside it.
            ToggleGroup group = face.panelWeaponSelect.AddComponent<ToggleGroup>();
            face.scrollViewWeapons = Add<ScrollRect>("scrollViewWeapons", face.panelWeaponSelect);
            GameObject viewport = Ui("Viewport", face.scrollViewWeapons.gameObject);
            GameObject content = Ui("Content", viewport);
            face.scrollViewWeapons.viewport = (RectTransform)viewport.transform;
            face.scrollViewWeapons.content = (RectTransform)content.transform;
            foreach (Weapon gun in new[] { weapons.pistol, weapons.desertEagle, weapons.shotGun, weapons.gun, weapons.uzi, weapons.ak47, weapons.m16, weapons.machineGun })
                Selector("toggle_" + gun.name, content, gun, group);
            // The arrows step the weapon selection by -1 and +1.
            Click("buttonLeft", face.panelWeaponSelect, () => face.OnButtonWeaponChangeClick(-1));
            Click("buttonRight", face.panelWeaponSelect, () => face.OnButtonWeaponChangeClick(1));
            face.textCartridges = Label("textCartridges", face.panelWeapon);
            face.toggleGrenade = Selector("toggleGrenade", ui, weapons.grenade, group);
            face.textGrenades = Label("textGrenades", face.toggleGrenade.gameObject);
            face.toggleGenesis = Add<Toggle>("toggleGenesis", ui);
            face.toggleGenesis.onValueChanged.AddListener(face.OnToggleGenesis);
            face.textGenesisCount = Label("textGenesisCount", face.toggleGenesis.gameObject);
            face.imageTime = Add<Image>("imageTime", ui);
            face.textTime = Label("textTime", face.imageTime.gameObject);
            face.textLevel = Label("textLevel", ui);
            face.textHealth = Label("textHealth", ui);
            face.joystickMove = Ui("joystickMove", ui);
            face.joystickLook = Ui("joystickLook", ui);

            // The level's health kit button uses the same ShopItem as the shop tile, with an Icon
            // and a TextGenesis label under a child Image.
            ButtonLevelItem kit = Click("buttonHealthKit", ui).gameObject.AddComponent<ButtonLevelItem>();
            kit.shopItem = healthKit;
            kit.GetComponent<Button>().onClick.AddListener(kit.OnClick);
            Add<Image>("Icon", kit.gameObject);
            Label("TextGenesis", Ui("Image", kit.gameObject));
        }

        static ToggleWeapon Selector(string name, GameObject parent, Weapon weapon, ToggleGroup group)
        {
            // Returned as the ToggleWeapon so Level can keep the grenade selector in
            // face.toggleGrenade.
            Toggle toggle = Add<Toggle>(name, parent);
            toggle.group = group;
            ToggleWeapon selector = toggle.gameObject.AddComponent<ToggleWeapon>();
            selector.weapon = weapon;
            Add<Image>("Icon", toggle.gameObject);
            return selector;
        }

        /// <summary>Level 1: won when its time runs out, while a generator sends guards after the player.</summary>
        static GameObject TimedLevel()
        {
            GameObject root = new GameObject("level1");
            Level level = root.AddComponent<Level>();
            // A timed level of 15, with guards from an EnemyGenerator at (-100, 0), startTime 1
            // and generateTime 4, using the same guard prefab as WalledLevel.
            level.isTimeLevel = true;
            level.levelTime = 15;
            level.securities = Make("Securities", root.transform).transform;
            EnemyGenerator generator = Make("EnemyGenerator", root.transform, -100, 0).AddComponent<EnemyGenerator>();
            generator.enemyPref = guard;
            generator.startTime = 1;
            generator.generateTime = 4;
            return root;
        }

        /// <summary>Level 2: a wall between the player's corner and two guards, one on patrol, the
        /// pickups, the exit, a pixel-snapped lamp and a scrolling background.</summary>
        static GameObject WalledLevel()
        {
            GameObject root = new GameObject("level2");
            Level level = root.AddComponent<Level>();
            level.securities = Make("Securities", root.transform).transform;
            // Wall centre (-340, -22.5), size 10 by 105: it spans x -345 to -335 and y -75 to 30,
            // leaving the space above y 30 open, and the pickups and exit at x -376 or -396 lie on
            // its left.
            Box(Make("Wall", root.transform, -340, -22.5f), 10, 105, false);
            Guard(level, "guardA", -290, -20);
            Enemy patrol = Guard(level, "guardB", -160, 50);
            GameObject route = Make("Waypoints", root.transform);
            // guardB patrols between its start (-160, 50) and (-260, 50), 100 units to the left.
            patrol.waypoints = new[] { Make("w0", route.transform, -160, 50).transform, Make("w1", route.transform, -260, 50).transform };
            // The cartridge box holds 10 rounds and the health bonus gives 50.
            Trigger<CartridgeBox>("cartridgeBox", root, -376, 30).cartridgeCount = 10;
            Trigger<HealthBonus>("healthBonus", root, -376, -30).health = 50;
            Trigger<Crystal>("crystal", root, -396, 0);
            Trigger<LevelExit>("exit", root, -376, -60);
            // The lamp sits off whole units at (-360.3, 60.6), with PixelSnap on it.
            GameObject lamp = Make("lamp", root.transform, -360.3f, 60.6f);
            lamp.AddComponent<SpriteRenderer>().sprite = Art("lamp");
            lamp.AddComponent<PixelSnap>();
            GameObject background = Make("background", root.transform, -300, 0);
            background.AddComponent<SpriteRenderer>().sprite = Art("background");
            background.AddComponent<Scroller>().scrollSpeed = 2;
            return root;
        }

        static Enemy Guard(Level level, string name, float x, float y)
        {
            // Copies the guard prefab at the given spot, renames it and parents it under the
            // level's Securities.
            GameObject copy = Object.Instantiate(guard, new Vector3(x, y, 0), Quaternion.identity);
            copy.name = name;
            copy.transform.parent = level.securities;
            return copy.GetComponent<Enemy>();
        }
    }
}
