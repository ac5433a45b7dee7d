// Stand-in for the game's servers: the in-memory state the game HTTP server and the auth server keep
// (accounts and players by token, bags, terminals, friends, fortresses with keys and buildings, lines,
// areas, map objects, chat and trades), plus the conditions a test may set on the next replies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    /// <summary>
    /// One bag entry. Equipment (id above 1000000) is kept one per entry with its own Index; other items
    /// and consumable equipment (ServerState.StackedEquip) stack (Index 0); fortress keys are item 18
    /// with the fortress they open.
    /// </summary>
    public class BagItem
    {
        public int TbId;
        public int Num;
        public int Index;
        public int FortressId;
        public string FortressName = string.Empty;
        public double Lat;
        public double Lng;
    }

    public class Player
    {
        public int Id;
        public int UserId;
        public string Phone;
        public string Token;
        public string RegistrationTime;

        public string Name = string.Empty;
        public int Camp = 3;                    // 3 none yet, 1 green (Guardian), 2 blue (Pioneer)
        public bool HasHead;
        public string HeadImage = string.Empty;
        public int HeadVersion;
        public string HeadKey = string.Empty;   // key of the last head-upload credentials handed out
        public int HeadKeyCount;
        public string MessageBoard = string.Empty;

        public int Level = 1;                   // terminal level
        public int Exp;
        public int Money = 1000;
        public int Energy;

        public double Lat;
        public double Lng;
        public string AreaKey = string.Empty;

        public List<BagItem> Bag = new List<BagItem>();
        public int[] ArBar = new int[7];
        public int[] FortressBar = new int[3];
        public int[] Strengthen = new int[5];
        public List<int> Recipes = new List<int>();
        public List<int> Friends = new List<int>();
        public List<int> Applicants = new List<int>();
        public Dictionary<string, int> Records = new Dictionary<string, int>();
        public List<JsonMsg> GuideMsgs = new List<JsonMsg>();

        public Trade Trade;
        public string BattleFlag = "0";
    }

    public class Building
    {
        public int BuildId;
        public int X;
        public int Y;
        public int Level;
        public int Hp;
        public int PlayerId;
        public int TimeStamp;
        public int Status;                      // 0 normal, 1 constructing, 2 upgrading
    }

    public class Fortress
    {
        public int Id;                          // below 100000: a fixed (miracle) fortress of the tables
        public int TbId = 1;
        public string Name = string.Empty;
        public string Description = string.Empty;
        public string RequestInfo = string.Empty;
        public int Level = 1;
        public int Creator;
        public int Controller;
        public string CreatorName = string.Empty;
        public string ControllerName = string.Empty;
        public int CreatorCamp;
        public string Image = string.Empty;
        public int ImageVersion;
        public int Energy;
        public double Lat;
        public double Lng;
        public int Camp = 3;                    // 3 neutral
        public int TimeStamp;
        public int ControlTimeStamp;
        public int ResourceNum = 5;
        public List<Building> Buildings = new List<Building>();
        public List<int> AddCorePlayers = new List<int>();
        /// <summary>When each player may collect here again (unix seconds).</summary>
        public Dictionary<int, int> NextCollect = new Dictionary<int, int>();
    }

    public class Line
    {
        public int Start;
        public int End;
        public int Camp;
    }

    public class Area
    {
        public int A;
        public int B;
        public int C;
        public int Camp;
    }

    /// <summary>An object lying on the map: type 3 item, 6 fortress key, 7 NPC copy (EEntitiesType).</summary>
    public class MapObj
    {
        public int Type;
        public int Id;
        public double Lat;
        public double Lng;
        public int DetectionIndex;
        public int PosIndex;
        public int FortressId;
    }

    /// <summary>A stored message (public chat, battle feed, guide message) kept as its JSON text.</summary>
    public class JsonMsg
    {
        public int Channel;
        public int Camp;
        public string Json;
    }

    public class TradeOffer
    {
        public int Money;
        public List<int[]> Items = new List<int[]>();          // {id, num}
        public List<BagItem> Keys = new List<BagItem>();       // FortressId, FortressName, Num
        public bool Locked;
        public bool Confirmed;
    }

    public class Trade
    {
        public Player A;
        public Player B;
        public TradeOffer OfferA = new TradeOffer();
        public TradeOffer OfferB = new TradeOffer();

        public Player Other(Player p) { return p == A ? B : A; }
        public TradeOffer OfferOf(Player p) { return p == A ? OfferA : OfferB; }
    }

    public class ServerState
    {
        public const int GoldItem = 1;
        public const int EnergyFragmentItem = 2;
        public const int KeyItem = 18;
        public const int FortressCoreItem = 201;
        public const int CrystalItem = 301;
        public const int AlloyItem = 302;
        public const int AddCoreItem = 7131;
        public const int MaxTerminalLevel = 10;
        public const int MaxFortressLevel = 10;
        public const int MaxBuildingLevel = 3;
        /// <summary>The consumable equipment, the Equip rows whose OverlayNum is above 1.</summary>
        public static readonly int[] StackedEquip = { 1000004, 1000005, 1000006, 1000007, 1000011, 1000012 };

        public static readonly string[] RecordNames =
        {
            "pathTotalLength", "visitFortressTotal", "energyTotal", "controlFortressNum", "controlAreaSize",
            "createFortressNum", "createLinkNum", "createAreaNum", "maxLinkLength", "maxControlAreaSize",
            "destructionFortressNum", "destructionEnemyAreaNum", "destructionEnemyLinkNum",
            "controlFortressMaxTime", "controlLinkMaxTime", "controlAreaMaxTime",
        };

        /// <summary>Take this lock to read or change anything below from a test.</summary>
        public readonly object Lock = new object();

        public List<Player> Players = new List<Player>();
        public List<Fortress> Fortresses = new List<Fortress>();
        public List<Line> Lines = new List<Line>();
        public List<Area> Areas = new List<Area>();
        public List<MapObj> MapObjects = new List<MapObj>();
        public List<JsonMsg> Chat = new List<JsonMsg>();
        public List<JsonMsg> Situation = new List<JsonMsg>();
        public List<string> StationReviews = new List<string>();

        /// <summary>The player of requests that carry no token, header or cookie (the game client's own player).</summary>
        public Player LastLoggedIn;
        public bool WorldSeeded;
        public int NextPlayerId = 1001;
        public int NextFortressId = 100001;
        public int NextIndex = 1;
        public long NextUid = 1;

        public static int Now()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public Player FindByToken(string token)
        {
            return string.IsNullOrEmpty(token) ? null : Players.FirstOrDefault(p => p.Token == token);
        }

        public Player FindById(int id)
        {
            return Players.FirstOrDefault(p => p.Id == id);
        }

        public Player FindByPhone(string phone)
        {
            return Players.FirstOrDefault(p => p.Phone == phone);
        }

        public Fortress FindFortress(int id)
        {
            return Fortresses.FirstOrDefault(f => f.Id == id);
        }

        /// <summary>
        /// The account of a phone number (or device id), made on its first sign-in: no name, head or camp
        /// yet, and the starting kit of the first rows the tables ship.
        /// </summary>
        public Player CreatePlayer(string phone)
        {
            Player p = new Player();
            p.Id = NextPlayerId++;
            p.UserId = p.Id;
            p.Phone = phone;
            p.Token = Guid.NewGuid().ToString("N");
            p.RegistrationTime = DateTime.UtcNow.ToString("yyyy-MM-dd");
            foreach (string name in RecordNames)
            {
                p.Records[name] = 0;
            }
            p.Energy = MaxEnergy(p.Level);
            AddItem(p, 1000002, 1);
            p.ArBar[0] = 1000002;
            AddItem(p, 1000001, 1);
            AddItem(p, 1000020, 1);
            AddItem(p, FortressCoreItem, 1);
            AddItem(p, AddCoreItem, 1);
            AddItem(p, 101, 2);
            AddItem(p, 401, 1);
            AddItem(p, CrystalItem, 3);
            AddItem(p, AlloyItem, 2);
            AddItem(p, 303, 1);
            AddItem(p, 7011, 2);
            Players.Add(p);
            return p;
        }

        /// <summary>Terminal row (1, level): MaxEnergy.</summary>
        public static int MaxEnergy(int level)
        {
            return 500 + 100 * level;
        }

        /// <summary>Terminal row (1, level): Exp.</summary>
        public static int ExpToLevelUp(int level)
        {
            return 100 * level;
        }

        public int Count(Player p, int tbId)
        {
            return p.Bag.Where(b => b.TbId == tbId && b.FortressId == 0).Sum(b => b.Num);
        }

        public void AddItem(Player p, int tbId, int num)
        {
            if (tbId > 1000000 && !StackedEquip.Contains(tbId))
            {
                for (int i = 0; i < num; i++)
                {
                    p.Bag.Add(new BagItem { TbId = tbId, Num = 1, Index = NextIndex++ });
                }
                return;
            }
            BagItem stack = p.Bag.FirstOrDefault(b => b.TbId == tbId && b.FortressId == 0);
            if (stack == null)
            {
                p.Bag.Add(new BagItem { TbId = tbId, Num = num });
            }
            else
            {
                stack.Num += num;
            }
        }

        /// <summary>Removes num of an item (equipment: num entries); false and nothing removed if short.</summary>
        public bool TakeItem(Player p, int tbId, int num)
        {
            if (num <= 0 || Count(p, tbId) < num)
            {
                return false;
            }
            if (tbId > 1000000 && !StackedEquip.Contains(tbId))
            {
                for (int i = 0; i < num; i++)
                {
                    p.Bag.Remove(p.Bag.First(b => b.TbId == tbId));
                }
                return true;
            }
            BagItem stack = p.Bag.First(b => b.TbId == tbId && b.FortressId == 0);
            stack.Num -= num;
            if (stack.Num <= 0)
            {
                p.Bag.Remove(stack);
            }
            return true;
        }

        public int KeyCount(Player p, int fortressId)
        {
            return p.Bag.Where(b => b.TbId == KeyItem && b.FortressId == fortressId).Sum(b => b.Num);
        }

        public void AddKey(Player p, Fortress f, int num)
        {
            BagItem key = p.Bag.FirstOrDefault(b => b.TbId == KeyItem && b.FortressId == f.Id);
            if (key == null)
            {
                p.Bag.Add(new BagItem { TbId = KeyItem, Num = num, FortressId = f.Id, FortressName = f.Name, Lat = f.Lat, Lng = f.Lng });
            }
            else
            {
                key.Num += num;
            }
        }

        public bool TakeKey(Player p, int fortressId, int num)
        {
            BagItem key = p.Bag.FirstOrDefault(b => b.TbId == KeyItem && b.FortressId == fortressId);
            if (num <= 0 || key == null || key.Num < num)
            {
                return false;
            }
            key.Num -= num;
            if (key.Num <= 0)
            {
                p.Bag.Remove(key);
            }
            return true;
        }

        public bool IsEquipped(Player p, int tbId)
        {
            return p.ArBar.Contains(tbId) || p.FortressBar.Contains(tbId) || p.Strengthen.Contains(tbId);
        }

        public bool HasLine(int a, int b)
        {
            return Lines.Any(l => (l.Start == a && l.End == b) || (l.Start == b && l.End == a));
        }

        /// <summary>
        /// The world the first entering player finds around him: a neutral fixed fortress (FortressMiracle row 1 and its name; id below 100000
        /// as the client's rule for fixed fortresses wants), a key of it, gold (item 1), an energy fragment
        /// (item 2), a crystal (item 301) and an NPC copy (copy 1), all within about 30 m.
        /// </summary>
        public void SeedWorld(double lat, double lng)
        {
            if (WorldSeeded)
            {
                return;
            }
            WorldSeeded = true;
            Fortress f = new Fortress { Id = 1, Name = "Miracle fortress", Lat = lat + 0.0003, Lng = lng + 0.0003, Camp = 3, TimeStamp = Now() };
            Fortresses.Add(f);
            MapObjects.Add(new MapObj { Type = 3, Id = GoldItem, Lat = lat + 0.0001, Lng = lng, DetectionIndex = 1, PosIndex = 1 });
            MapObjects.Add(new MapObj { Type = 3, Id = EnergyFragmentItem, Lat = lat, Lng = lng + 0.0001, DetectionIndex = 1, PosIndex = 2 });
            MapObjects.Add(new MapObj { Type = 3, Id = CrystalItem, Lat = lat - 0.0001, Lng = lng, DetectionIndex = 1, PosIndex = 3 });
            MapObjects.Add(new MapObj { Type = 6, Id = KeyItem, Lat = lat, Lng = lng - 0.0001, DetectionIndex = 1, PosIndex = 4, FortressId = f.Id });
            MapObjects.Add(new MapObj { Type = 7, Id = 1, Lat = lat - 0.0002, Lng = lng - 0.0002, DetectionIndex = 1, PosIndex = 5 });
        }
    }

    /// <summary>
    /// What a test may set on the coming replies. Commands are the /g/ ids; the auth calls count as
    /// 0 (authenUserA) and -1 (applyMobilePhoneIdentifyingCode), as the client tags them.
    /// </summary>
    public class Conditions
    {
        public const int AnyCmd = int.MinValue;

        readonly object mLock = new object();
        readonly Dictionary<int, int> mNextStatus = new Dictionary<int, int>();
        readonly Dictionary<string, byte[]> mResFiles = new Dictionary<string, byte[]>();

        /// <summary>playerTrajectoryStatus sent with a forced 279 (1 or 2).</summary>
        public int TrajectoryStatus = 1;
        /// <summary>Replies to DelayCmd (or any command) wait this long first.</summary>
        public int DelayMs;
        public int DelayCmd = AnyCmd;
        /// <summary>While set, requests of NoReplyCmd (or any command) get no answer until it is cleared.</summary>
        public bool NoReply;
        public int NoReplyCmd = AnyCmd;

        /// <summary>The next request of cmd (or of any command) gets {status, info:{}} and is not carried out.</summary>
        public void SetNextStatus(int cmd, int status)
        {
            lock (mLock)
            {
                mNextStatus[cmd] = status;
            }
        }

        /// <summary>
        /// Serves content as /res/name in place of the shipped file (a changed bundle, or a resource list
        /// naming it), as after a resource update on the server.
        /// </summary>
        public void ServeRes(string name, byte[] content)
        {
            lock (mLock)
            {
                mResFiles[name] = content;
            }
        }

        public void Reset()
        {
            lock (mLock)
            {
                mNextStatus.Clear();
                mResFiles.Clear();
                DelayMs = 0;
                DelayCmd = AnyCmd;
                NoReply = false;
                NoReplyCmd = AnyCmd;
                TrajectoryStatus = 1;
            }
        }

        internal bool TakeNextStatus(int cmd, out int status)
        {
            lock (mLock)
            {
                if (mNextStatus.TryGetValue(cmd, out status))
                {
                    mNextStatus.Remove(cmd);
                    return true;
                }
                if (mNextStatus.TryGetValue(AnyCmd, out status))
                {
                    mNextStatus.Remove(AnyCmd);
                    return true;
                }
                return false;
            }
        }

        internal byte[] ResFile(string name)
        {
            lock (mLock)
            {
                byte[] content;
                return mResFiles.TryGetValue(name, out content) ? content : null;
            }
        }

        internal int DelayFor(int cmd)
        {
            return DelayCmd == AnyCmd || DelayCmd == cmd ? DelayMs : 0;
        }

        internal bool Silent(int cmd)
        {
            return NoReply && (NoReplyCmd == AnyCmd || NoReplyCmd == cmd);
        }
    }
}
