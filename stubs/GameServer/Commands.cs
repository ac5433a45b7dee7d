// Stand-in for the game's HTTP server commands: GET /g/<cmd> with a JSON body, answered with
// {status, info}; info holds the fields the client's reply handler for that command reads, with the JSON
// types it reads them as. Pushes caused by a command go out through the push socket stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>A request that cannot be met with an "info" the handler reads: answered {status, info:{}}.</summary>
    public class Fail : Exception
    {
        public int Status;

        public Fail(int status)
        {
            Status = status;
        }
    }

    public class Commands
    {
        /// <summary>Commands whose body carries the login token; every other one is told by header, cookie or the last login.</summary>
        public static readonly int[] TokenCmds = { 1, 101, 102, 103, 104, 105 };

        readonly ServerState State;
        readonly PushHub Hub;

        public Commands(ServerState state, PushHub hub)
        {
            State = state;
            Hub = hub;
        }

        /// <summary>Runs one command for player p (null if unknown); call with the state lock held.</summary>
        public JsonObject Run(int cmd, Player p, JsonObject q)
        {
            if (cmd == 101)
            {
                return TryEnter(p);
            }
            if (p == null)
            {
                throw new Fail(cmd == 1 ? 10 : 4);
            }
            switch (cmd)
            {
                case 1: return Enter(p, q);
                case 2: return UpPos(p, q);
                case 3: return new JsonObject { ["token"] = "put-" + p.Token, ["key"] = NewHeadKey(p) };
                case 5: return ChangeName(p, q);
                case 6: p.MessageBoard = Str(q, "messageBord"); return new JsonObject();
                case 9: return PublicChat(p, q);
                case 10: return CreateFortress(p, q);
                case 17: return PackageJson(p);
                case 20: return DeleteNoStack(p, q);
                case 21: return DeleteStack(p, q);
                case 27: return new JsonObject { ["terminalInfo"] = TerminalJson(p) };
                case 28: return Scan(p, q);
                case 30:
                case 97: return Recharge(p, q);
                case 32: return new JsonObject { ["money"] = p.Money };
                case 33: return new JsonObject { ["rechargeStatus"] = 1, ["terminalEnergy"] = p.Energy };
                case 34: return ChooseCamp(p, q);
                case 36: return new JsonObject { ["fortress"] = StationJson(Fortress(q)) };
                case 37: return Around(p, q);
                case 39: return UseItem(p, q);
                case 41: p.BattleFlag = ServerState.Now().ToString(); return new JsonObject { ["battleStatus"] = 200, ["arBattleFlag"] = p.BattleFlag };
                case 42: return LeaveBattle(p, q);
                case 46: return Link(p, q);
                case 50: return Occupy(p, q);
                case 51: return PickUp(p, q);
                case 52: return TerminalUp(p);
                case 54: return new JsonObject { ["token"] = p.Token };
                case 55: return PrivateChat(p, q);
                case 56: return ApplyFriend(p, q);
                case 57: p.Applicants.Remove(Int(q, "applyPlayerId")); return new JsonObject();
                case 58: return AcceptFriend(p, q);
                case 59: return new JsonObject { ["applyFriendList"] = new JsonArray(p.Applicants.Select(id => State.FindById(id)).Where(o => o != null).Select(ContactJson).ToArray()) };
                case 60: return new JsonObject { ["friendList"] = new JsonArray(p.Friends.Select(id => State.FindById(id)).Where(o => o != null).Select(ContactJson).ToArray()) };
                case 61: return Collect(p, q);
                case 62: return EnterCopy(p, q);
                case 63: return Build(p, q);
                case 65: return CopyResult(p, q);
                case 66: return UpgradeBuilding(p, q);
                case 67: return RepairBuilding(p, q);
                case 68: State.AddItem(p, Int(q, "itemId"), Math.Max(1, Int(q, "itemNum"))); return new JsonObject();
                case 69:
                case 119: return CarryEquip(cmd, p, q);
                case 70: return TakeOffEquip(p, q);
                case 71: return CarryStrengthen(p, q);
                case 72: return TakeOffStrengthen(p, q);
                case 73: return LearnRecipe(p, q);
                case 74: return Synthesize(p, q);
                case 75: return new JsonObject { ["synList"] = new JsonArray(p.Recipes.Select(r => (JsonNode)r).ToArray()) };
                case 76: return AskTrade(p, q);
                case 77: return AcceptTrade(p, q);
                case 78: return LockTrade(p, q);
                case 79: return ConfirmTrade(p);
                case 80: return CloseTrade(p);
                case 81: return Heal(p, Int(q, "equipmentId"));
                case 82: return new JsonObject { ["useStatus"] = State.TakeItem(p, Int(q, "equipmentId"), 1) ? 200 : 1 };
                case 83: p.Energy = Math.Max(0, Int(q, "terminalEnergy")); return new JsonObject { ["terminalEnergy"] = p.Energy };
                case 84: return OtherInfo(q);
                case 85: return ConnectKeys(p, q);
                case 86: return RefuseTrade(p, q);
                case 88: { Fortress f = Fortress(q); return new JsonObject { ["fortressId"] = f.Id, ["level"] = f.Level }; }
                case 89: return new JsonObject { ["recordInfo"] = RecordJson(p) };
                case 90: return Ranks(p);
                case 91: return RankList(q);
                case 92: return UseArEquip(p, q);
                case 93: return new JsonObject { ["terminalEnergy"] = p.Energy };
                case 94: return DestroyEnemyBuilding(p, q);
                case 95: return new JsonObject { ["buildAVS"] = AvsJson(Fortress(q)) };
                case 96: return ExtractKeys(p, q);
                case 98: return StoredMsgs(p, q);
                case 99: { Fortress f = Fortress(q); return new JsonObject { ["fortress"] = StationJson(f), ["buildInfo"] = CopyJson(f) }; }
                case 100: return AddCore(p, q);
                case 102: return FirstName(p, q);
                case 103: return new JsonObject { ["createStatus"] = 200, ["token"] = "put-" + p.Token, ["key"] = NewHeadKey(p) };
                case 104: return FirstCamp(p, q);
                case 105: return FirstPhotoBack(p);
                case 106: return OpenChest(p, q);
                case 107: return SpeedUp(p, q);
                case 108: return BuildingDone(p, q);
                case 109: p.Money += Int(q, "addMoney"); return new JsonObject { ["money"] = p.Money };
                case 110: p.Exp += Int(q, "addExp"); return new JsonObject { ["currentExperience"] = p.Exp };
                case 111: p.Energy = Math.Max(0, p.Energy - Math.Abs(Int(q, "lessEnergy"))); return new JsonObject { ["electricEnergy"] = p.Energy };
                case 112: return new JsonObject { ["address"] = string.Format(CultureInfo.InvariantCulture, "{0:0.0000},{1:0.0000}", Dbl(q, "latitude"), Dbl(q, "longitude")) };
                case 113: return CloudCrack(p, q);
                case 114: return new JsonObject { ["campInfo"] = CampAreas() };
                case 115: return CheckCollect(p, q);
                case 116: return CheckOccupy(q);
                case 118: return RemoveBuilding(p, q);
                case 120: return new JsonObject { ["resourceNum"] = Fortress(q).ResourceNum };
                case 121: return CheckAddCore(p, q);
                case 122: p.Exp += Int(q, "exp"); return new JsonObject { ["exp"] = p.Exp };
                case 123: p.Money += Int(q, "money"); return new JsonObject { ["money"] = p.Money };
                case 124: return new JsonObject { ["applyStatus"] = 200, ["key"] = "review" + (State.NextUid++), ["putToken"] = "put-" + p.Token, ["infoToken"] = "info-" + p.Token };
                case 125: State.StationReviews.Add(q.ToJsonString()); return new JsonObject { ["applyStatus"] = 200 };
                default: return new JsonObject();
            }
        }

        // ---------------------------------------------------------------- login and creation

        JsonObject TryEnter(Player p)
        {
            if (p == null)
            {
                return new JsonObject { ["tryEntryStatus"] = 2 };
            }
            return new JsonObject
            {
                ["tryEntryStatus"] = 200,
                ["playerLoginStatusInfo"] = new JsonObject
                {
                    ["whetherHaveName"] = p.Name.Length > 0 ? 1 : 0,
                    ["whetherHaveHeadImage"] = p.HasHead ? 1 : 0,
                    ["whetherHaveCamp"] = p.Camp != 3 ? 1 : 0,
                    ["campInfo"] = new JsonObject
                    {
                        ["GuardianNum"] = State.Players.Count(o => o.Camp == 1),
                        ["PioneerNum"] = State.Players.Count(o => o.Camp == 2),
                        ["GuardianAreaSize"] = State.Areas.Count(a => a.Camp == 1),
                        ["PioneerAreaSize"] = State.Areas.Count(a => a.Camp == 2),
                    },
                    ["playerId"] = p.Id,
                    ["playerName"] = p.Name,
                    ["playerCamp"] = p.Camp,
                    ["registrationTime"] = p.RegistrationTime,
                    ["headImage"] = p.HeadImage,
                    ["headImageVersion"] = p.HeadVersion,
                },
            };
        }

        JsonObject FirstName(Player p, JsonObject q)
        {
            string name = Str(q, "name");
            if (State.Players.Any(o => o != p && o.Name == name))
            {
                return new JsonObject { ["createStatus"] = 3 };
            }
            if (name.Length == 0 || name.Length > 12)
            {
                return new JsonObject { ["createStatus"] = 4 };
            }
            p.Name = name;
            return new JsonObject { ["createStatus"] = 200, ["playerName"] = p.Name, ["whetherHaveName"] = 1 };
        }

        JsonObject FirstCamp(Player p, JsonObject q)
        {
            int camp = Int(q, "camp");
            if (camp != 1 && camp != 2)
            {
                return new JsonObject { ["createStatus"] = 1 };
            }
            p.Camp = camp;
            return new JsonObject { ["createStatus"] = 200, ["camp"] = p.Camp, ["whetherHaveCamp"] = 1 };
        }

        /// <summary>The head counts as made once a picture was stored under the key handed out by 103.</summary>
        JsonObject FirstPhotoBack(Player p)
        {
            if (p.HeadKey.Length > 0 && GameServerHost.HasPicture(p.HeadKey))
            {
                p.HasHead = true;
                p.HeadImage = p.HeadKey;
                p.HeadVersion = 0;
            }
            return new JsonObject { ["createStatus"] = 200, ["whetherHaveHeadImage"] = p.HasHead ? 1 : 0 };
        }

        string NewHeadKey(Player p)
        {
            p.HeadKey = "h" + p.Id + "_" + (++p.HeadKeyCount);
            return p.HeadKey;
        }

        JsonObject Enter(Player p, JsonObject q)
        {
            p.Lat = Dbl(q, "latitude");
            p.Lng = Dbl(q, "longitude");
            State.SeedWorld(p.Lat, p.Lng);
            return new JsonObject { ["playerInfo"] = PlayerDataJson(p) };
        }

        // ---------------------------------------------------------------- map

        JsonObject UpPos(Player p, JsonObject q)
        {
            p.Lat = Dbl(q, "latitude");
            p.Lng = Dbl(q, "longitude");
            // The client reports the head version it logged in with; a picture stored under the last
            // head-upload credentials (cmd 3) is the new head, one version up.
            if (p.HeadKey.Length > 0 && p.HeadKey != p.HeadImage && GameServerHost.HasPicture(p.HeadKey))
            {
                p.HasHead = true;
                p.HeadImage = p.HeadKey;
                p.HeadVersion++;
                Hub.SendAll(1024, new JsonObject { ["playerId"] = p.Id, ["playerHeadImage"] = p.HeadImage, ["headImageVersion"] = p.HeadVersion }, p.Id);
            }
            string area = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", Math.Floor(p.Lat * 100), Math.Floor(p.Lng * 100));
            bool changed = area != p.AreaKey;
            p.AreaKey = area;
            JsonObject move = new JsonObject
            {
                ["playerId"] = p.Id,
                ["playerHeadImage"] = p.HeadImage,
                ["latitude"] = p.Lat,
                ["longitude"] = p.Lng,
                ["camp"] = p.Camp,
                ["headImageVersion"] = p.HeadVersion,
            };
            Hub.SendAll(changed ? 1005 : 1004, move, p.Id);
            return new JsonObject { ["isChangeArea"] = changed, ["posStr"] = area };
        }

        JsonObject Around(Player p, JsonObject q)
        {
            JsonArray lines = new JsonArray();
            foreach (Line l in State.Lines)
            {
                lines.Add(new JsonObject { ["start"] = Point(State.FindFortress(l.Start), "id"), ["end"] = Point(State.FindFortress(l.End), "id"), ["camp"] = l.Camp });
            }
            JsonArray areas = new JsonArray();
            foreach (Area a in State.Areas)
            {
                areas.Add(AreaJson(a, "id"));
            }
            JsonArray objs = new JsonArray();
            foreach (Fortress f in State.Fortresses)
            {
                objs.Add(new JsonObject { ["type"] = 2, ["id"] = f.Id, ["latitude"] = f.Lat, ["longitude"] = f.Lng, ["camp"] = f.Camp });
            }
            foreach (MapObj o in State.MapObjects)
            {
                objs.Add(MapObjJson(o));
            }
            return new JsonObject { ["lines"] = lines, ["areas"] = areas, ["objs"] = objs };
        }

        static JsonObject MapObjJson(MapObj o)
        {
            return new JsonObject
            {
                ["type"] = o.Type,
                ["id"] = o.Id,
                ["latitude"] = o.Lat,
                ["longitude"] = o.Lng,
                ["detectionIndex"] = o.DetectionIndex,
                ["posIndex"] = o.PosIndex,
                ["timeStamp"] = "0",
                ["fortressId"] = o.FortressId,
            };
        }

        /// <summary>The items, NPC copies and fortress keys within the terminal's ViewRadius of the spot, for its PerDetectEnergyUse.</summary>
        JsonObject Scan(Player p, JsonObject q)
        {
            JsonObject battle = BattleJson(p.Level);
            if (p.Energy < (int)battle["PerDetectEnergyUse"])
            {
                return new JsonObject { ["detectStatus"] = 4, ["energy"] = p.Energy };
            }
            p.Energy -= (int)battle["PerDetectEnergyUse"];
            double reach = (int)battle["ViewRadius"] / 111000.0;
            JsonObject data = new JsonObject { ["energy"] = p.Energy, ["items"] = new JsonArray(), ["copys"] = new JsonArray(), ["fortressKeys"] = new JsonArray() };
            foreach (MapObj o in State.MapObjects.Where(o => Math.Abs(o.Lat - Dbl(q, "latitude")) <= reach && Math.Abs(o.Lng - Dbl(q, "longitude")) <= reach))
            {
                ((JsonArray)data[o.Type == 3 ? "items" : o.Type == 7 ? "copys" : "fortressKeys"]).Add(MapObjJson(o));
            }
            return new JsonObject { ["detectStatus"] = 200, ["data"] = data };
        }

        JsonObject PickUp(Player p, JsonObject q)
        {
            int detection = Int(q, "detectionIndex");
            int pos = Int(q, "posIndex");
            MapObj o = State.MapObjects.FirstOrDefault(m => m.DetectionIndex == detection && m.PosIndex == pos && m.Id == Int(q, "itemId"));
            if (o == null)
            {
                return new JsonObject { ["pickStatus"] = 1, ["addEnergy"] = 0, ["addMoney"] = 0 };
            }
            State.MapObjects.Remove(o);
            int addEnergy = 0;
            int addMoney = 0;
            if (o.Type == 6)
            {
                State.AddKey(p, State.FindFortress(o.FortressId), 1);
            }
            else if (o.Id == ServerState.GoldItem)
            {
                addMoney = 10;
            }
            else if (o.Id == ServerState.EnergyFragmentItem)
            {
                addEnergy = Math.Min(20, Math.Max(0, ServerState.MaxEnergy(p.Level) - p.Energy));
            }
            else
            {
                State.AddItem(p, o.Id, 1);
            }
            p.Money += addMoney;
            p.Energy += addEnergy;
            return new JsonObject { ["pickStatus"] = 200, ["addEnergy"] = addEnergy, ["addMoney"] = addMoney };
        }

        /// <summary>A skill of the AR bar used in battle: one of the item in that slot is used up.</summary>
        JsonObject UseArEquip(Player p, JsonObject q)
        {
            BagItem b = p.Bag.FirstOrDefault(o => o.TbId == p.ArBar[Int(q, "equipmentIndex")]);
            if (b != null && --b.Num <= 0)
            {
                p.Bag.Remove(b);
            }
            return new JsonObject();
        }

        JsonObject LeaveBattle(Player p, JsonObject q)
        {
            if (Int(q, "settlementStatusCode") != 1)
            {
                return new JsonObject { ["settlementStatus"] = 2 };
            }
            if (Int(q, "copyType") == 1)
            {
                State.MapObjects.RemoveAll(m => m.Type == 7 && m.DetectionIndex == Int(q, "detectionIndex") && m.PosIndex == Int(q, "posIndex"));
            }
            // The battle's length in seconds since its arBattleFlag (cmd 41's start time); the first
            // rating row (S to C) the fight meets grades it, else C.
            int time = ServerState.Now() - Int(q, "arBattleFlag");
            int grade = Array.FindIndex(Ratings, r => time < r[0] && Dbl(q, "killTotal") >= r[1] && Dbl(q, "battleBlood") < r[2] && Dbl(q, "hitRate") >= r[3]);
            grade = grade < 0 ? Ratings.Length - 1 : grade;
            int reward = (int)((20 + 5 * Int(q, "copyId")) * Ratings[grade][4]);
            int[] trophies = Ratings.Skip(grade).Select(r => (int)r[5]).ToArray();
            p.Money += reward;
            p.Exp += reward;
            foreach (int id in CopyAwards.Concat(trophies))
            {
                State.AddItem(p, id, 1);
            }
            return new JsonObject
            {
                ["settlementStatus"] = 200,
                ["timeStamp"] = time,
                ["settlement"] = grade + 1,
                ["addMoney"] = reward,
                ["addExp"] = reward,
                ["itemArr"] = IntArray(CopyAwards),
                ["settlementItemArr"] = IntArray(trophies),
            };
        }

        /// <summary>Copy rows (ID 1 to 40): Exp and Money 20 + 5 * ID, CopyDetailAwards 301, 101, 302, RateID 1.</summary>
        static readonly int[] CopyAwards = { 301, 101, 302 };
        /// <summary>CopyBattleRating rows of RateID 1, S to C: CleanTime, KillMonster, EnergyLoss, HitRate, Bonus, TrophyID.</summary>
        static readonly double[][] Ratings =
        {
            new double[] { 60, 3, 10, 0.8, 2, 301 },
            new double[] { 90, 3, 30, 0.6, 1.5, 101 },
            new double[] { 120, 3, 50, 0.4, 1.2, 302 },
            new double[] { 180, 1, 100, 0, 1, 303 },
        };

        // ---------------------------------------------------------------- fortresses

        Fortress Fortress(JsonObject q)
        {
            Fortress f = State.FindFortress(Int(q, "fortressId"));
            if (f == null)
            {
                throw new Fail(1);
            }
            return f;
        }

        JsonObject CreateFortress(Player p, JsonObject q)
        {
            int core = q["bagItemId"] != null ? Int(q, "bagItemId") : ServerState.FortressCoreItem;
            if (!State.TakeItem(p, core, 1))
            {
                return new JsonObject { ["createStatus"] = 5 };
            }
            Fortress f = new Fortress
            {
                Id = State.NextFortressId++,
                Name = Str(q, "fortressName"),
                Description = Str(q, "description"),
                RequestInfo = Str(q, "requestInfo"),
                Creator = p.Id,
                Controller = p.Id,
                CreatorName = p.Name,
                ControllerName = p.Name,
                CreatorCamp = p.Camp,
                Energy = 100,
                Lat = Dbl(q, "latitude"),
                Lng = Dbl(q, "longitude"),
                Camp = p.Camp,
                TimeStamp = ServerState.Now(),
                ControlTimeStamp = ServerState.Now(),
            };
            f.Image = "f" + f.Id;
            State.Fortresses.Add(f);
            State.AddKey(p, f, 1);
            p.Exp += 10;
            p.Records["createFortressNum"]++;
            p.Records["controlFortressNum"]++;
            Hub.SendAll(1008, new JsonObject
            {
                ["type"] = 2,
                ["id"] = f.Id,
                ["latitude"] = f.Lat,
                ["longitude"] = f.Lng,
                ["fortressImage"] = f.Image,
                ["camp"] = f.Camp,
                ["playerId"] = p.Id,
            }, p.Id);
            return new JsonObject { ["createStatus"] = 200, ["fortressInfo"] = StationJson(f), ["key"] = f.Image, ["token"] = "put-" + p.Token, ["addTerminalExp"] = 10 };
        }

        JsonObject Recharge(Player p, JsonObject q)
        {
            Fortress f = State.FindFortress(Int(q, "fortressId"));
            if (f == null)
            {
                return new JsonObject { ["rechargeStatus"] = 2, ["terminalEnergy"] = p.Energy };
            }
            int amount = (int)BattleJson(p.Level)["Recharge"];
            if (p.Energy < amount)
            {
                return new JsonObject { ["rechargeStatus"] = 3, ["terminalEnergy"] = p.Energy };
            }
            p.Energy -= amount;
            f.Energy += amount;
            p.Records["energyTotal"] += amount;
            return new JsonObject { ["rechargeStatus"] = 200, ["terminalEnergy"] = p.Energy };
        }

        /// <summary>A player may collect at a fortress once every CollectCooldown seconds.</summary>
        const int CollectCooldown = 600;

        /// <summary>Seconds until p may collect at f again (0: now).</summary>
        static int CollectWait(Fortress f, Player p)
        {
            int next;
            return f.NextCollect.TryGetValue(p.Id, out next) ? Math.Max(0, next - ServerState.Now()) : 0;
        }

        JsonObject CheckCollect(Player p, JsonObject q)
        {
            Fortress f = State.FindFortress(Int(q, "fortressId"));
            int wait = f == null ? 0 : CollectWait(f, p);
            int status = f == null ? 1 : f.Camp == 3 ? 5 : wait > 0 ? 10 : 200;
            return new JsonObject { ["checkStatus"] = status, ["timeStamp"] = wait };
        }

        JsonObject Collect(Player p, JsonObject q)
        {
            Fortress f = State.FindFortress(Int(q, "fortressId"));
            if (f == null || f.Camp == 3)
            {
                return new JsonObject { ["collectStatus"] = f == null ? 1 : 2, ["timeStamp"] = 0 };
            }
            if (CollectWait(f, p) > 0)
            {
                return new JsonObject { ["collectStatus"] = 10, ["timeStamp"] = CollectWait(f, p) };
            }
            f.NextCollect[p.Id] = ServerState.Now() + CollectCooldown;
            // All the fortress holds is paid out: its resource item (FortressRes row 301, crystal).
            int num = f.ResourceNum;
            f.ResourceNum = 0;
            State.AddKey(p, f, 1);
            State.AddItem(p, ServerState.CrystalItem, num);
            return new JsonObject
            {
                ["collectStatus"] = 200,
                ["timeStamp"] = ServerState.Now(),
                ["percentage"] = num > 0 ? 100 : 0,
                ["collectInfo"] = new JsonArray(
                    new JsonObject { ["itemId"] = ServerState.KeyItem, ["itemNum"] = 1 },
                    new JsonObject { ["itemId"] = ServerState.CrystalItem, ["itemNum"] = num }),
            };
        }

        JsonObject CheckOccupy(JsonObject q)
        {
            Fortress f = State.FindFortress(Int(q, "fortressId"));
            return new JsonObject { ["checkStatus"] = f == null ? 2 : f.Camp != 3 ? 20 : 200 };
        }

        JsonObject Occupy(Player p, JsonObject q)
        {
            Fortress f = State.FindFortress(Int(q, "fortressId"));
            if (f == null)
            {
                return new JsonObject { ["occupationStatus"] = 2 };
            }
            if (f.Camp != 3)
            {
                return new JsonObject { ["occupationStatus"] = 20 };
            }
            f.Camp = p.Camp;
            f.Controller = p.Id;
            f.ControllerName = p.Name;
            f.ControlTimeStamp = ServerState.Now();
            State.AddKey(p, f, 1);
            p.Exp += 10;
            p.Records["controlFortressNum"]++;
            Hub.SendAll(1021, new JsonObject { ["fortressId"] = f.Id, ["camp"] = f.Camp, ["playerId"] = p.Id }, p.Id);
            Action(1027, 254, p, f, f, string.Join("|", p.Name, f.Name, f.Level));
            return new JsonObject { ["occupationStatus"] = 200, ["createFortressEXP"] = 10, ["fortressId"] = f.Id };
        }

        JsonObject CheckAddCore(Player p, JsonObject q)
        {
            Fortress f = State.FindFortress(Int(q, "fortressId"));
            int status = f == null ? 1 : State.Count(p, ServerState.AddCoreItem) == 0 ? 1 : f.Level >= ServerState.MaxFortressLevel ? 4 : 200;
            return new JsonObject { ["checkStatus"] = status };
        }

        JsonObject AddCore(Player p, JsonObject q)
        {
            Fortress f = State.FindFortress(Int(q, "fortressId"));
            if (f == null || f.Level >= ServerState.MaxFortressLevel || !State.TakeItem(p, ServerState.AddCoreItem, 1))
            {
                return new JsonObject { ["addStatus"] = f == null || f.Level < ServerState.MaxFortressLevel ? 1 : 4, ["fortressLevel"] = f == null ? 0 : f.Level, ["itemId"] = ServerState.AddCoreItem };
            }
            f.Level++;
            f.AddCorePlayers.Add(p.Id);
            Hub.SendAll(1035, new JsonObject { ["fortressId"] = f.Id, ["fortressLevel"] = f.Level, ["playerId"] = p.Id }, p.Id);
            return new JsonObject { ["addStatus"] = 200, ["fortressLevel"] = f.Level, ["itemId"] = ServerState.AddCoreItem };
        }

        JsonObject Link(Player p, JsonObject q)
        {
            Fortress s = State.FindFortress(Int(q, "sFortressId"));
            Fortress e = State.FindFortress(Int(q, "eFortressId"));
            if (s == null || e == null || s == e)
            {
                return new JsonObject { ["linkStatus"] = 1 };
            }
            if (State.HasLine(s.Id, e.Id))
            {
                return new JsonObject { ["linkStatus"] = 12 };
            }
            if (!State.TakeKey(p, e.Id, 1))
            {
                return new JsonObject { ["linkStatus"] = 4 };
            }
            State.Lines.Add(new Line { Start = s.Id, End = e.Id, Camp = p.Camp });
            List<Area> made = new List<Area>();
            foreach (Fortress c in State.Fortresses)
            {
                if (c != s && c != e && State.HasLine(s.Id, c.Id) && State.HasLine(e.Id, c.Id))
                {
                    Area a = new Area { A = s.Id, B = e.Id, C = c.Id, Camp = p.Camp };
                    State.Areas.Add(a);
                    made.Add(a);
                }
            }
            int linkExp = 10;
            int areaExp = 20 * made.Count;
            p.Exp += linkExp + areaExp;
            p.Records["createLinkNum"]++;
            p.Records["createAreaNum"] += made.Count;
            JsonArray pushAreas = new JsonArray();
            foreach (Area a in made)
            {
                pushAreas.Add(AreaJson(a, "fortressId"));
            }
            Hub.SendAll(1009, new JsonObject
            {
                ["sFortress"] = Point(s, "fortressId"),
                ["eFortress"] = Point(e, "fortressId"),
                ["areas"] = pushAreas,
                ["playerId"] = p.Id,
                ["camp"] = p.Camp,
            }, p.Id);
            Action(1028, 255, p, s, e, string.Join("|", p.Name, s.Name, s.Id, e.Name, e.Id, p.Name));
            if (made.Count > 0)
            {
                Action(1029, 256, p, s, e, string.Join("|", p.Name, s.Name, e.Name));
            }
            JsonArray areas = new JsonArray();
            foreach (Area a in made)
            {
                areas.Add(AreaJson(a, "fortressId"));
            }
            return new JsonObject { ["linkStatus"] = 200, ["areas"] = areas, ["addLinkEXP"] = linkExp, ["addAreaEXP"] = areaExp, ["areaMultiple"] = made.Count };
        }

        /// <summary>A battle-feed push (1027-1031) to every socket, kept for the situation list of cmd 98.</summary>
        void Action(int pushId, int msgType, Player p, Fortress from, Fortress to, string content)
        {
            JsonObject msg = new JsonObject
            {
                ["msgTitle"] = p.Name,
                ["msgContent"] = content,
                ["toPlayerCamp"] = p.Camp,
                ["fromFortressId"] = from.Id,
                ["toFortressId"] = to.Id,
            };
            Hub.SendAll(pushId, msg);
            JsonObject stored = new JsonObject
            {
                ["uid"] = State.NextUid++,
                ["toPlayerCamp"] = p.Camp,
                ["fromFortressId"] = from.Id,
                ["toFortressId"] = to.Id,
                ["msgType"] = msgType,
                ["msgContent"] = content,
            };
            State.Situation.Add(new JsonMsg { Channel = 3, Camp = p.Camp, Json = stored.ToJsonString() });
        }

        JsonObject ConnectKeys(Player p, JsonObject q)
        {
            int self = Int(q, "fortressId");
            JsonArray keys = new JsonArray();
            foreach (BagItem k in p.Bag.Where(b => b.TbId == ServerState.KeyItem && b.FortressId != self))
            {
                Fortress f = State.FindFortress(k.FortressId);
                if (f != null)
                {
                    keys.Add(new JsonObject
                    {
                        ["fortressId"] = f.Id,
                        ["name"] = f.Name,
                        ["keyNum"] = k.Num,
                        ["image"] = f.Image,
                        ["level"] = f.Level,
                        ["latitude"] = f.Lat,
                        ["longitude"] = f.Lng,
                        ["creatorName"] = f.CreatorName,
                    });
                }
            }
            return new JsonObject { ["fortressKeys"] = keys };
        }

        JsonObject ExtractKeys(Player p, JsonObject q)
        {
            int num = Int(q, "num");
            if (!State.TakeKey(p, Int(q, "fortressId"), num))
            {
                return new JsonObject { ["extractItemNum"] = 0, ["extractItemId"] = 0 };
            }
            State.AddItem(p, ServerState.CrystalItem, num);
            return new JsonObject { ["extractItemNum"] = num, ["extractItemId"] = ServerState.CrystalItem };
        }

        // ---------------------------------------------------------------- fortress copy (buildings)

        JsonObject EnterCopy(Player p, JsonObject q)
        {
            Fortress f = State.FindFortress(Int(q, "fortressId"));
            if (f == null)
            {
                return new JsonObject { ["enterStatus"] = 2, ["tmpCD"] = 0 };
            }
            p.Records["visitFortressTotal"]++;
            return new JsonObject { ["enterStatus"] = 200, ["fortressBattleFlag"] = ServerState.Now().ToString(), ["buildInfos"] = CopyJson(f), ["tmpCD"] = 0 };
        }

        Building FindBuilding(Fortress f, JsonObject info)
        {
            JsonObject pos = info?["pos"] as JsonObject;
            int x = pos == null ? 0 : Int(pos, "x");
            int y = pos == null ? 0 : Int(pos, "y");
            return f.Buildings.FirstOrDefault(b => b.X == x && b.Y == y && b.BuildId == Int(info, "buildId"));
        }

        JsonObject Build(Player p, JsonObject q)
        {
            Fortress f = Fortress(q);
            JsonObject info = q["buildingInfo"] as JsonObject ?? new JsonObject();
            JsonObject pos = info["pos"] as JsonObject ?? new JsonObject();
            // 1: a neutral fortress's copy, 2: no terminal energy (OnStationCopyBuild's meanings).
            if (f.Camp == 3 || p.Energy <= 0)
            {
                return new JsonObject { ["createStatus"] = f.Camp == 3 ? 1 : 2 };
            }
            if (!State.TakeItem(p, Int(q, "itemId"), 1))
            {
                throw new Fail(1);
            }
            Building b = new Building
            {
                BuildId = Int(info, "buildId"),
                X = Int(pos, "x"),
                Y = Int(pos, "y"),
                Level = Math.Max(1, Int(info, "level")),
                PlayerId = p.Id,
                TimeStamp = ServerState.Now() + BuildingTime(Math.Max(1, Int(info, "level"))),
                Status = 1,
            };
            b.Hp = BuildingHp(b.Level);
            f.Buildings.Add(b);
            return new JsonObject { ["createStatus"] = 200, ["buildInfo"] = BuildJson(b) };
        }

        /// <summary>Building rows: HPmax is 200 a level.</summary>
        static int BuildingHp(int level)
        {
            return 200 * level;
        }

        /// <summary>Building rows: UpgradeTime (building or upgrading to the level) is 60 s a level.</summary>
        static int BuildingTime(int level)
        {
            return 60 * level;
        }

        JsonObject BuildingDone(Player p, JsonObject q)
        {
            JsonObject info = q["buildInfo"] as JsonObject ?? new JsonObject();
            Building b = FindBuilding(Fortress(q), info);
            if (b == null)
            {
                JsonObject pos = info["pos"] as JsonObject ?? new JsonObject();
                b = new Building { BuildId = Int(info, "buildId"), X = Int(pos, "x"), Y = Int(pos, "y"), Level = Int(info, "level"), Hp = Int(info, "hp"), PlayerId = Int(info, "playerId") };
            }
            b.Status = 0;
            return new JsonObject { ["buildInfo"] = BuildJson(b) };
        }

        JsonObject UpgradeBuilding(Player p, JsonObject q)
        {
            Building b = FindBuilding(Fortress(q), q["buildInfo"] as JsonObject);
            if (b == null)
            {
                return new JsonObject { ["upgradeStatus"] = 1 };
            }
            // Building rows (id, level): upgrading to level n costs 100 * n gold and n crystals.
            int next = b.Level + 1;
            if (b.Level >= ServerState.MaxBuildingLevel || p.Money < 100 * next || State.Count(p, ServerState.CrystalItem) < next)
            {
                return new JsonObject { ["upgradeStatus"] = 5 };
            }
            p.Money -= 100 * next;
            State.TakeItem(p, ServerState.CrystalItem, next);
            b.Level++;
            b.Hp = BuildingHp(b.Level);
            b.TimeStamp = ServerState.Now() + BuildingTime(b.Level);
            b.Status = 2;
            return new JsonObject
            {
                ["upgradeStatus"] = 200,
                ["level"] = b.Level,
                ["pos"] = new JsonObject { ["x"] = b.X, ["y"] = b.Y },
                ["hp"] = b.Hp,
                ["timeStamp"] = b.TimeStamp,
                ["buildStatus"] = b.Status,
                ["money"] = p.Money,
                ["lessItemArr"] = new JsonArray(new JsonObject { ["itemId"] = ServerState.CrystalItem, ["itemNum"] = next }),
            };
        }

        JsonObject SpeedUp(Player p, JsonObject q)
        {
            Building b = FindBuilding(Fortress(q), q["buildInfo"] as JsonObject);
            int cost = Math.Max(0, Int(q, "lessMoney"));
            if (b == null || p.Money < cost)
            {
                return new JsonObject { ["accelerateStatus"] = 1 };
            }
            p.Money -= cost;
            b.TimeStamp = ServerState.Now();
            b.Status = 0;
            return new JsonObject { ["accelerateStatus"] = 200, ["money"] = p.Money, ["buildInfo"] = BuildJson(b) };
        }

        JsonObject RepairBuilding(Player p, JsonObject q)
        {
            Building b = FindBuilding(Fortress(q), q["buildInfo"] as JsonObject);
            if (b == null)
            {
                return new JsonObject { ["repairStatus"] = 1 };
            }
            b.Hp = BuildingHp(b.Level);
            return new JsonObject { ["repairStatus"] = 200, ["pos"] = new JsonObject { ["x"] = b.X, ["y"] = b.Y }, ["hp"] = b.Hp, ["terminalEnergy"] = p.Energy };
        }

        JsonObject RemoveBuilding(Player p, JsonObject q)
        {
            Fortress f = Fortress(q);
            Building b = FindBuilding(f, q["buildInfo"] as JsonObject);
            if (b == null)
            {
                return new JsonObject { ["destoryStatus"] = 1 };
            }
            f.Buildings.Remove(b);
            return new JsonObject { ["destoryStatus"] = 200, ["buildId"] = b.BuildId, ["pos"] = new JsonObject { ["x"] = b.X, ["y"] = b.Y } };
        }

        JsonObject DestroyEnemyBuilding(Player p, JsonObject q)
        {
            Fortress f = Fortress(q);
            Building b = FindBuilding(f, q["buildInfo"] as JsonObject);
            if (b == null || b.PlayerId == p.Id || State.FindById(b.PlayerId)?.Camp == p.Camp)
            {
                return new JsonObject { ["item"] = new JsonObject { ["itemId"] = -1, ["itemNum"] = 0 } };
            }
            f.Buildings.Remove(b);
            // Building rows: Booty (of the fortress's resource, crystal) is 50 a level, none for the foundation (13).
            int booty = b.BuildId == 13 ? 0 : 50 * b.Level;
            State.AddItem(p, ServerState.CrystalItem, booty);
            return new JsonObject { ["item"] = new JsonObject { ["itemId"] = booty > 0 ? ServerState.CrystalItem : -1, ["itemNum"] = booty } };
        }

        /// <summary>
        /// The fortress keeps the energy and the buildings the client reports; at energy 0 it turns
        /// neutral, its lines and areas break (link and area exp as cmd 46 gives them) and the other
        /// players are told with push 1020.
        /// </summary>
        JsonObject CopyResult(Player p, JsonObject q)
        {
            Fortress f = Fortress(q);
            List<Building> left = new List<Building>();
            foreach (JsonObject i in (q["buildInfos"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                Building b = FindBuilding(f, i);
                if (b != null)
                {
                    b.Hp = Int(i, "hp");
                    left.Add(b);
                }
            }
            f.Buildings = left;
            f.Energy = Math.Max(0, Int(q, "fortressEnergy"));
            int exp = Int(q, "settlementStatusCode") == 1 ? 10 : 0;
            int linkExp = 0;
            int areaExp = 0;
            if (f.Energy == 0)
            {
                linkExp = 10 * State.Lines.RemoveAll(l => l.Start == f.Id || l.End == f.Id);
                areaExp = 20 * State.Areas.RemoveAll(a => a.A == f.Id || a.B == f.Id || a.C == f.Id);
                f.Camp = 3;
                f.Controller = 0;
                f.ControllerName = string.Empty;
                Hub.SendAll(1020, new JsonObject { ["fortressId"] = f.Id, ["camp"] = f.Camp, ["playerId"] = p.Id }, p.Id);
            }
            p.Exp += exp + linkExp + areaExp;
            return new JsonObject { ["addFortressExp"] = exp, ["addLinkEXP"] = linkExp, ["addAreaEXP"] = areaExp };
        }

        // ---------------------------------------------------------------- bag, items, terminal

        JsonObject DeleteNoStack(Player p, JsonObject q)
        {
            BagItem item = p.Bag.FirstOrDefault(b => b.Index > 0 && b.Index == Int(q, "index"));
            if (item == null)
            {
                return new JsonObject { ["deleteStatus"] = 2, ["extractItemNum"] = 0, ["extractItemId"] = 0 };
            }
            if (State.IsEquipped(p, item.TbId) && State.Count(p, item.TbId) == 1)
            {
                return new JsonObject { ["deleteStatus"] = 1, ["extractItemNum"] = 0, ["extractItemId"] = 0 };
            }
            p.Bag.Remove(item);
            State.AddItem(p, ServerState.AlloyItem, 1);
            return new JsonObject { ["deleteStatus"] = 200, ["extractItemNum"] = 1, ["extractItemId"] = ServerState.AlloyItem };
        }

        JsonObject DeleteStack(Player p, JsonObject q)
        {
            if (!State.TakeItem(p, Int(q, "itemId"), Int(q, "num")))
            {
                return new JsonObject { ["deleteStatus"] = 2, ["extractItemNum"] = 0, ["extractItemId"] = 0 };
            }
            return new JsonObject { ["deleteStatus"] = 200, ["extractItemNum"] = 0, ["extractItemId"] = 0 };
        }

        /// <summary>A med kit used in a fortress copy adds its Equip.CurEnergy (ARCure rows), up to the terminal's MaxEnergy.</summary>
        JsonObject Heal(Player p, int id)
        {
            if (!State.TakeItem(p, id, 1))
            {
                return new JsonObject { ["treatmentStatus"] = 1, ["termianlEnergy"] = p.Energy };
            }
            p.Energy = Math.Min(ServerState.MaxEnergy(p.Level), p.Energy + (id == 1000005 ? 100 : 0));
            return new JsonObject { ["treatmentStatus"] = 200, ["termianlEnergy"] = p.Energy };
        }

        JsonObject UseItem(Player p, JsonObject q)
        {
            int id = Int(q, "itemId");
            if (!State.TakeItem(p, id, 1))
            {
                return new JsonObject { ["useStatus"] = 20, ["lessInfo"] = new JsonObject { ["itemId"] = id, ["num"] = 0 } };
            }
            JsonObject r = new JsonObject { ["useStatus"] = 200, ["lessInfo"] = new JsonObject { ["itemId"] = id, ["num"] = 1 } };
            int energy;
            if (EnergyItems.TryGetValue(id, out energy))
            {
                p.Energy = Math.Min(ServerState.MaxEnergy(p.Level), p.Energy + energy);
                r["energy"] = p.Energy;
            }
            return r;
        }

        /// <summary>Energy the PowerItem rows give (Item.KindValue).</summary>
        static readonly Dictionary<int, int> EnergyItems = new Dictionary<int, int> { { 101, 100 }, { 102, 300 } };
        /// <summary>Recipe items and the ItemRecipes id they teach (Item.KindValue).</summary>
        static readonly Dictionary<int, int> RecipeItems = new Dictionary<int, int> { { 401, 1 } };
        /// <summary>ItemRecipes rows: gold cost, then {item, num} pairs of materials, the product last.</summary>
        static readonly Dictionary<int, int[]> Recipes = new Dictionary<int, int[]>
        {
            { 1, new[] { 100, 301, 2, 302, 1, 303, 1, 102, 1 } },
            { 2, new[] { 50, 302, 1, 101, 1 } },
        };

        JsonObject LearnRecipe(Player p, JsonObject q)
        {
            int id = Int(q, "itemId");
            int recipe;
            JsonObject less = new JsonObject { ["itemId"] = id, ["num"] = 0 };
            if (!RecipeItems.TryGetValue(id, out recipe) || State.Count(p, id) == 0)
            {
                return new JsonObject { ["addStatus"] = 2, ["lessInfo"] = less };
            }
            if (p.Recipes.Contains(recipe))
            {
                return new JsonObject { ["addStatus"] = 1, ["lessInfo"] = less };
            }
            State.TakeItem(p, id, 1);
            p.Recipes.Add(recipe);
            less["num"] = 1;
            return new JsonObject { ["addStatus"] = 200, ["lessInfo"] = less };
        }

        JsonObject Synthesize(Player p, JsonObject q)
        {
            int[] r;
            if (!Recipes.TryGetValue(Int(q, "synId"), out r) || !p.Recipes.Contains(Int(q, "synId")) || p.Money < r[0])
            {
                return new JsonObject { ["synthesizeStatus"] = 1 };
            }
            for (int i = 1; i < r.Length - 2; i += 2)
            {
                if (State.Count(p, r[i]) < r[i + 1])
                {
                    return new JsonObject { ["synthesizeStatus"] = 1 };
                }
            }
            JsonArray less = new JsonArray();
            for (int i = 1; i < r.Length - 2; i += 2)
            {
                State.TakeItem(p, r[i], r[i + 1]);
                less.Add(new JsonObject { ["itemId"] = r[i], ["num"] = r[i + 1] });
            }
            p.Money -= r[0];
            State.AddItem(p, r[r.Length - 2], r[r.Length - 1]);
            return new JsonObject
            {
                ["synthesizeStatus"] = 200,
                ["channelInfo"] = new JsonObject
                {
                    ["lessMoney"] = r[0],
                    ["lessInfo"] = less,
                    ["addInfo"] = new JsonArray(new JsonObject { ["itemId"] = r[r.Length - 2], ["num"] = r[r.Length - 1] }),
                },
            };
        }

        /// <summary>Terminal rows (1, level) whose level-up takes materials: {item, num} pairs of CostID/CostNo.</summary>
        static readonly Dictionary<int, int[]> TerminalCosts = new Dictionary<int, int[]> { { 5, new[] { 301, 2, 302, 1, 303, 1 } } };

        JsonObject TerminalUp(Player p)
        {
            int need = ServerState.ExpToLevelUp(p.Level);
            if (p.Level >= ServerState.MaxTerminalLevel || p.Exp < need)
            {
                return new JsonObject { ["updateStatus"] = 2 };
            }
            int[] cost;
            if (TerminalCosts.TryGetValue(p.Level, out cost))
            {
                for (int i = 0; i < cost.Length; i += 2)
                {
                    if (State.Count(p, cost[i]) < cost[i + 1])
                    {
                        return new JsonObject { ["updateStatus"] = 3 };
                    }
                }
                for (int i = 0; i < cost.Length; i += 2)
                {
                    State.TakeItem(p, cost[i], cost[i + 1]);
                }
            }
            p.Exp -= need;
            p.Level++;
            p.Energy = ServerState.MaxEnergy(p.Level);
            return new JsonObject
            {
                ["updateStatus"] = 200,
                ["info"] = new JsonObject { ["level"] = p.Level, ["experience"] = p.Exp, ["info"] = BattleJson(p.Level), ["terminalStrengthenAVS"] = Avs(p) },
            };
        }

        int[] Bar(Player p, int type)
        {
            return type == 2 ? p.FortressBar : p.ArBar;
        }

        JsonObject CarryEquip(int cmd, Player p, JsonObject q)
        {
            int type = Int(q, "equipmentBarType");
            int index = Int(q, "equipmentBarIndex");
            int id = Int(q, "equipmentId");
            int[] bar = Bar(p, type);
            bool ok = index >= 0 && index < bar.Length && State.Count(p, id) > 0;
            if (ok)
            {
                bar[index] = id;
            }
            if (cmd == 119)
            {
                return new JsonObject { ["changeStatus"] = ok ? 200 : 1, ["equipmentBarIndex"] = index, ["equipmentId"] = id };
            }
            return new JsonObject { ["assemblyStatus"] = ok ? 200 : 1, ["equipmentBarType"] = type, ["equipmentBarIndex"] = index, ["equipmentId"] = id };
        }

        JsonObject TakeOffEquip(Player p, JsonObject q)
        {
            int type = Int(q, "equipmentBarType");
            int index = Int(q, "equipmentBarIndex");
            int[] bar = Bar(p, type);
            if (index < 0 || index >= bar.Length || bar[index] == 0)
            {
                return new JsonObject { ["dischargeStatus"] = 1, ["equipmentBarType"] = type, ["equipmentBarIndex"] = index, ["equipmentId"] = 0 };
            }
            int old = bar[index];
            bar[index] = 0;
            return new JsonObject { ["dischargeStatus"] = 200, ["equipmentBarType"] = type, ["equipmentBarIndex"] = index, ["equipmentId"] = old };
        }

        JsonObject CarryStrengthen(Player p, JsonObject q)
        {
            int index = Int(q, "strengthenIndex");
            int id = Int(q, "strengthenItemId");
            if (index < 0 || index >= p.Strengthen.Length || State.Count(p, id) == 0)
            {
                return new JsonObject { ["strengthenStatus"] = 3 };
            }
            p.Strengthen[index] = id;
            return new JsonObject { ["strengthenStatus"] = 200, ["strengthenIndex"] = index, ["strengthenItemId"] = id, ["info"] = BattleJson(p.Level), ["terminalStrengthenAVS"] = Avs(p) };
        }

        JsonObject TakeOffStrengthen(Player p, JsonObject q)
        {
            int index = Int(q, "strengthenIndex");
            if (index < 0 || index >= p.Strengthen.Length || p.Strengthen[index] == 0)
            {
                return new JsonObject { ["strengthenDischargeStatus"] = 1 };
            }
            int old = p.Strengthen[index];
            p.Strengthen[index] = 0;
            return new JsonObject
            {
                ["strengthenDischargeStatus"] = 200,
                ["strengthenIndex"] = index,
                ["strengthenItemId"] = old,
                ["info"] = BattleJson(p.Level),
                ["terminalStrengthenAVS"] = Avs(p),
                ["terminalElectricEnergy"] = p.Energy,
            };
        }

        /// <summary>Chest rows: Trophy1 to Trophy4, the items an opened chest gives one of each.</summary>
        static readonly Dictionary<int, int[]> ChestLoot = new Dictionary<int, int[]> { { 1, new[] { 302, 303, 101, 301 } } };

        JsonObject OpenChest(Player p, JsonObject q)
        {
            int[] loot;
            if (!ChestLoot.TryGetValue(Int(q, "chestId"), out loot))
            {
                return new JsonObject { ["openStatus"] = 1 };
            }
            foreach (int id in loot)
            {
                State.AddItem(p, id, 1);
            }
            return new JsonObject { ["openStatus"] = 200, ["openChestInfo"] = new JsonObject { ["itemArr"] = new JsonArray(loot.Select(id => (JsonNode)new JsonObject { ["itemId"] = id, ["num"] = 1 }).ToArray()) } };
        }

        JsonObject CloudCrack(Player p, JsonObject q)
        {
            int cost = Math.Max(0, Int(q, "lessMoney"));
            if (p.Money < cost)
            {
                return new JsonObject { ["openStatus"] = 1, ["money"] = p.Money };
            }
            p.Money -= cost;
            return new JsonObject { ["openStatus"] = 200, ["money"] = p.Money };
        }

        // ---------------------------------------------------------------- profile, camp, ranks

        JsonObject ChangeName(Player p, JsonObject q)
        {
            string name = Str(q, "name");
            if (name.Length == 0 || State.Players.Any(o => o != p && o.Name == name))
            {
                return new JsonObject { ["isRepeat"] = "1", ["playerName"] = p.Name };
            }
            p.Name = name;
            Hub.SendAll(1023, new JsonObject { ["playerId"] = p.Id, ["playerName"] = p.Name }, p.Id);
            return new JsonObject { ["isRepeat"] = "0", ["playerName"] = p.Name };
        }

        JsonObject ChooseCamp(Player p, JsonObject q)
        {
            int camp = Int(q, "camp");
            if (p.Camp != 3 || (camp != 1 && camp != 2))
            {
                return new JsonObject { ["changeCampStatus"] = p.Camp != 3 ? 1 : 2, ["camp"] = p.Camp, ["fortressIds"] = new JsonArray() };
            }
            p.Camp = camp;
            List<int> ids = new List<int>();
            foreach (Fortress f in State.Fortresses.Where(f => f.Controller == p.Id))
            {
                f.Camp = camp;
                ids.Add(f.Id);
            }
            Hub.SendAll(1022, new JsonObject { ["fortressIds"] = IntArray(ids), ["camp"] = camp, ["playerId"] = p.Id }, p.Id);
            return new JsonObject { ["changeCampStatus"] = 200, ["camp"] = camp, ["fortressIds"] = IntArray(ids) };
        }

        JsonObject OtherInfo(JsonObject q)
        {
            Player o = State.FindById(Int(q, "otherPlayerId"));
            if (o == null)
            {
                throw new Fail(1);
            }
            return new JsonObject
            {
                ["playerInfo"] = new JsonObject
                {
                    ["playerId"] = o.Id,
                    ["name"] = o.Name,
                    ["level"] = o.Level,
                    ["camp"] = o.Camp,
                    ["messageBord"] = o.MessageBoard,
                    ["headImage"] = o.HeadImage,
                    ["attackValue"] = 10 + 5 * o.Level,
                    ["headImageVersion"] = o.HeadVersion,
                },
                ["headImageVersion"] = o.HeadVersion,
            };
        }

        static readonly string[] RankNames = { "TerminalLevel", "ControlFortressNum", "ControlAreaSize", "ApplyFortressNum" };

        int RankValue(Player p, string rank)
        {
            switch (rank)
            {
                case "TerminalLevel": return p.Level;
                case "ControlFortressNum": return State.Fortresses.Count(f => f.Controller == p.Id);
                case "ControlAreaSize": return p.Records["createAreaNum"];
                default: return p.Records["createFortressNum"];
            }
        }

        List<Player> Ranked(string rank)
        {
            return State.Players.Where(o => o.Name.Length > 0).OrderByDescending(o => RankValue(o, rank)).ThenBy(o => o.Id).ToList();
        }

        JsonObject Ranks(Player p)
        {
            string[] keys = { "terminalRank", "controlFortressRank", "controlAreaRank", "applyFortressNumRank" };
            JsonObject info = new JsonObject();
            for (int i = 0; i < keys.Length; i++)
            {
                info[keys[i]] = new JsonObject { ["myRank"] = Ranked(RankNames[i]).IndexOf(p) + 1, ["rankValue"] = RankValue(p, RankNames[i]) };
            }
            return new JsonObject { ["rankInfo"] = info };
        }

        JsonObject RankList(JsonObject q)
        {
            string rank = Str(q, "rankName");
            List<Player> list = Ranked(rank).Take(50).ToList();
            JsonArray names = new JsonArray(list.Select(o => (JsonNode)(o.Name + "|" + o.Id + "|" + o.Camp)).ToArray());
            JsonArray values = new JsonArray(list.Select(o => (JsonNode)RankValue(o, rank)).ToArray());
            return new JsonObject { ["rankInfo"] = new JsonObject { ["info"] = names, ["value"] = values } };
        }

        JsonObject CampAreas()
        {
            return new JsonObject { ["GuardianAreaSize"] = State.Areas.Count(a => a.Camp == 1), ["PioneerAreaSize"] = State.Areas.Count(a => a.Camp == 2) };
        }

        // ---------------------------------------------------------------- chat and friends

        JsonObject PublicChat(Player p, JsonObject q)
        {
            int channel = Int(q, "channel");
            JsonObject msg = new JsonObject
            {
                ["channel"] = channel,
                ["playerId"] = p.Id,
                ["playerName"] = p.Name,
                ["camp"] = p.Camp,
                ["message"] = Str(q, "message"),
                ["timeStamp"] = ServerState.Now(),
            };
            foreach (int id in Hub.Online())
            {
                Player o = State.FindById(id);
                if (o != null && (channel != 2 || o.Camp == p.Camp))
                {
                    Hub.Send(id, 1000, msg);
                }
            }
            msg["uid"] = State.NextUid++;
            State.Chat.Add(new JsonMsg { Channel = channel, Camp = p.Camp, Json = msg.ToJsonString() });
            return new JsonObject();
        }

        JsonObject PrivateChat(Player p, JsonObject q)
        {
            Player to = State.FindById(Int(q, "toPlayerId"));
            if (to == null)
            {
                throw new Fail(1);
            }
            JsonObject msg = new JsonObject
            {
                ["playerId"] = p.Id,
                ["playerName"] = p.Name,
                ["receivePlayerId"] = to.Id,
                ["camp"] = p.Camp,
                ["msgTime"] = ServerState.Now(),
                ["message"] = Str(q, "message"),
            };
            Hub.Send(to.Id, 1001, msg);
            Hub.Send(p.Id, 1001, msg);
            return new JsonObject();
        }

        JsonObject StoredMsgs(Player p, JsonObject q)
        {
            int kind = Int(q, "kind");
            IEnumerable<JsonMsg> list;
            if (kind == 1 || kind == 2)
            {
                list = State.Chat.Where(m => m.Channel == kind && (kind == 1 || m.Camp == p.Camp));
            }
            else if (kind == 3)
            {
                list = State.Situation;
            }
            else if (kind == 6)
            {
                list = p.GuideMsgs;
            }
            else
            {
                list = new List<JsonMsg>();
            }
            return new JsonObject { ["kind"] = kind, ["msgs"] = new JsonArray(list.Select(m => JsonNode.Parse(m.Json)).ToArray()) };
        }

        JsonObject ApplyFriend(Player p, JsonObject q)
        {
            Player to = State.FindById(Int(q, "applyPlayerId"));
            if (to == null || to == p)
            {
                throw new Fail(1);
            }
            if (!to.Applicants.Contains(p.Id) && !to.Friends.Contains(p.Id))
            {
                to.Applicants.Add(p.Id);
            }
            Hub.Send(to.Id, 1025, new JsonObject { ["playerId"] = p.Id, ["playerName"] = p.Name });
            return new JsonObject();
        }

        JsonObject AcceptFriend(Player p, JsonObject q)
        {
            Player o = State.FindById(Int(q, "applyPlayerId"));
            p.Applicants.Remove(Int(q, "applyPlayerId"));
            if (o == null || p.Friends.Contains(o.Id))
            {
                return new JsonObject { ["addStatus"] = 1 };
            }
            p.Friends.Add(o.Id);
            o.Friends.Add(p.Id);
            o.Applicants.Remove(p.Id);
            return new JsonObject { ["addStatus"] = 200 };
        }

        // ---------------------------------------------------------------- trade

        JsonObject AskTrade(Player p, JsonObject q)
        {
            Player b = State.FindById(Int(q, "playerBId"));
            if (b == null || b == p || !Hub.IsOnline(b.Id))
            {
                return new JsonObject { ["applyStatus"] = 3, ["playerBId"] = Int(q, "playerBId") };
            }
            if (b.Trade != null || p.Trade != null)
            {
                return new JsonObject { ["applyStatus"] = 4, ["playerBId"] = b.Id };
            }
            Hub.Send(b.Id, 1012, new JsonObject { ["playerId"] = p.Id, ["playerName"] = p.Name, ["Level"] = p.Level });
            return new JsonObject { ["applyStatus"] = 200, ["playerBId"] = b.Id };
        }

        /// <summary>Sent by the asked player, playerBId naming the one who asked.</summary>
        JsonObject AcceptTrade(Player p, JsonObject q)
        {
            Player a = State.FindById(Int(q, "playerBId"));
            if (a == null || a.Trade != null || p.Trade != null)
            {
                throw new Fail(1);
            }
            Trade t = new Trade { A = a, B = p };
            a.Trade = t;
            p.Trade = t;
            JsonObject open = new JsonObject { ["playerAId"] = a.Id, ["playerBId"] = p.Id };
            Hub.Send(a.Id, 1010, open);
            Hub.Send(p.Id, 1010, open);
            return new JsonObject();
        }

        JsonObject RefuseTrade(Player p, JsonObject q)
        {
            Player a = State.FindById(Int(q, "playerBId"));
            if (a != null)
            {
                Hub.Send(a.Id, 1019, new JsonObject { ["playerName"] = p.Name });
            }
            return new JsonObject();
        }

        JsonObject LockTrade(Player p, JsonObject q)
        {
            Trade t = p.Trade;
            if (t == null)
            {
                return new JsonObject { ["putItemStatus"] = 2 };
            }
            TradeOffer offer = new TradeOffer { Money = Int(q, "money"), Locked = true };
            if (offer.Money < 0 || offer.Money > p.Money)
            {
                return new JsonObject { ["putItemStatus"] = 3 };
            }
            JsonArray items = new JsonArray();
            foreach (JsonObject i in (q["items"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                int id = Int(i, "id");
                int num = Int(i, "num");
                if (num <= 0 || State.Count(p, id) < num)
                {
                    return new JsonObject { ["putItemStatus"] = 1 };
                }
                offer.Items.Add(new[] { id, num });
                items.Add(new JsonObject { ["id"] = id, ["num"] = num });
            }
            JsonArray keys = new JsonArray();
            foreach (JsonObject k in (q["fortressKeys"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                int id = Int(k, "fortressId");
                int num = Int(k, "num");
                if (num <= 0 || State.KeyCount(p, id) < num)
                {
                    return new JsonObject { ["putItemStatus"] = 5 };
                }
                offer.Keys.Add(new BagItem { TbId = ServerState.KeyItem, FortressId = id, FortressName = Str(k, "fortressName"), Num = num });
                keys.Add(new JsonObject { ["fortressId"] = id, ["fortressName"] = Str(k, "fortressName"), ["num"] = num });
            }
            if (p == t.A)
            {
                t.OfferA = offer;
            }
            else
            {
                t.OfferB = offer;
            }
            Player other = t.Other(p);
            Hub.Send(other.Id, 1013, new JsonObject { ["playerAId"] = p.Id, ["playerBId"] = other.Id, ["money"] = offer.Money, ["items"] = items, ["fortressKeys"] = keys });
            return new JsonObject { ["putItemStatus"] = 200 };
        }

        JsonObject ConfirmTrade(Player p)
        {
            Trade t = p.Trade;
            if (t == null)
            {
                throw new Fail(1);
            }
            t.OfferOf(p).Confirmed = true;
            Player other = t.Other(p);
            Hub.Send(other.Id, 1014, new JsonObject { ["playerAId"] = p.Id, ["playerBId"] = other.Id });
            if (t.OfferA.Confirmed && t.OfferB.Confirmed)
            {
                Give(t.A, t.B, t.OfferA);
                Give(t.B, t.A, t.OfferB);
                t.A.Trade = null;
                t.B.Trade = null;
                JsonObject done = new JsonObject { ["playerAId"] = t.A.Id, ["playerBId"] = t.B.Id };
                Hub.Send(t.A.Id, 1018, done);
                Hub.Send(t.B.Id, 1018, done);
            }
            return new JsonObject();
        }

        void Give(Player from, Player to, TradeOffer offer)
        {
            int money = Math.Min(offer.Money, from.Money);
            from.Money -= money;
            to.Money += money;
            foreach (int[] i in offer.Items)
            {
                if (State.TakeItem(from, i[0], i[1]))
                {
                    State.AddItem(to, i[0], i[1]);
                }
            }
            foreach (BagItem k in offer.Keys)
            {
                Fortress f = State.FindFortress(k.FortressId);
                if (f != null && State.TakeKey(from, k.FortressId, k.Num))
                {
                    State.AddKey(to, f, k.Num);
                }
            }
        }

        JsonObject CloseTrade(Player p)
        {
            Trade t = p.Trade;
            if (t != null)
            {
                t.A.Trade = null;
                t.B.Trade = null;
                JsonObject close = new JsonObject { ["playerAId"] = t.A.Id, ["playerBId"] = t.B.Id };
                Hub.Send(t.A.Id, 1011, close);
                Hub.Send(t.B.Id, 1011, close);
            }
            return new JsonObject();
        }

        // ---------------------------------------------------------------- JSON shapes the client parses

        JsonObject PlayerDataJson(Player p)
        {
            return new JsonObject
            {
                ["attrib"] = new JsonObject
                {
                    ["name"] = p.Name,
                    ["level"] = p.Level,
                    ["money"] = p.Money,
                    ["currentExperience"] = p.Exp,
                    ["experience"] = ServerState.ExpToLevelUp(p.Level),
                    ["camp"] = p.Camp,
                    ["campStatus"] = 0,
                    ["headImage"] = p.HeadImage,
                    ["messageBord"] = p.MessageBoard,
                    ["headImageVersion"] = p.HeadVersion,
                    ["playerTrajectoryStatus"] = 0,
                    ["playerStatusTimeStamp"] = 0,
                },
                ["recordInfo"] = RecordJson(p),
                ["packages"] = new JsonObject { ["BackPack"] = PackageJson(p) },
                ["playerId"] = p.Id,
                ["userId"] = p.UserId,
            };
        }

        JsonObject RecordJson(Player p)
        {
            JsonObject r = new JsonObject();
            foreach (string name in ServerState.RecordNames)
            {
                r[name] = p.Records[name];
            }
            return r;
        }

        /// <summary>Package: equipment in noStackItems, items in yesStackItems, keys (type 6) in yesFortressKeys.</summary>
        JsonObject PackageJson(Player p)
        {
            JsonArray noStack = new JsonArray();
            JsonArray stack = new JsonArray();
            JsonArray keys = new JsonArray();
            foreach (BagItem b in p.Bag)
            {
                JsonObject item = new JsonObject
                {
                    ["tbId"] = b.TbId,
                    ["num"] = b.Num,
                    ["index"] = b.Index,
                    ["type"] = b.FortressId != 0 ? 6 : 3,
                    ["latitude"] = b.Lat,
                    ["longitude"] = b.Lng,
                    ["fortressId"] = b.FortressId,
                    ["fortressName"] = b.FortressName,
                };
                (b.FortressId != 0 ? keys : b.Index > 0 ? noStack : stack).Add(item);
            }
            return new JsonObject { ["noStackItems"] = noStack, ["yesStackItems"] = stack, ["yesFortressKeys"] = keys };
        }

        JsonObject TerminalJson(Player p)
        {
            return new JsonObject
            {
                ["id"] = 1,
                ["level"] = p.Level,
                ["currentExperience"] = p.Exp,
                ["experience"] = ServerState.ExpToLevelUp(p.Level),
                ["depotNum"] = 0,
                ["electricEnergy"] = p.Energy,
                ["arEquipmentBar"] = new JsonArray(p.ArBar.Select(id => (JsonNode)new JsonObject { ["equipmentId"] = id }).ToArray()),
                ["fortressEquipmentBar"] = new JsonArray(p.FortressBar.Select(id => (JsonNode)new JsonObject { ["equipmentId"] = id }).ToArray()),
                ["terminalStrengthen"] = IntArray(p.Strengthen),
                ["terminalStrengthenAVS"] = Avs(p),
                ["baseValue"] = BattleJson(p.Level),
            };
        }

        /// <summary>The terminal's base values per level (TerminalBattleInfo), as the Terminal rows (1, level) give them.</summary>
        static JsonObject BattleJson(int level)
        {
            return new JsonObject
            {
                ["AttackValue"] = 10 + 5 * level,
                ["MaxEnergy"] = ServerState.MaxEnergy(level),
                ["PerDetectEnergyUse"] = 5,
                ["ViewRadius"] = 300 + 20 * level,
                ["DefenceValue"] = 5 + 3 * level,
                ["HealSpeed"] = 2 + level,
                ["Accuracy"] = 90,
                ["CriticalRate"] = 10,
                ["CriticalDamage"] = 150,
                ["Recharge"] = 10 + 2 * level,
            };
        }

        /// <summary>Attack the strengthening modules add (Equip.AttackValue of the TermianBuff rows).</summary>
        static readonly Dictionary<int, int> ModuleAttack = new Dictionary<int, int> { { 1000020, 10 } };

        /// <summary>The strengthening bonuses: 11 slots, the fitted modules' attack in slot 0, the others 0.</summary>
        static JsonArray Avs(Player p)
        {
            int[] avs = new int[11];
            avs[0] = p.Strengthen.Sum(id => ModuleAttack.TryGetValue(id, out int attack) ? attack : 0);
            return IntArray(avs);
        }

        static JsonArray IntArray(IEnumerable<int> values)
        {
            return new JsonArray(values.Select(v => (JsonNode)v).ToArray());
        }

        /// <summary>The sums of the Building rows' AV0 to AV10 over the fortress's finished buildings: AV0 1 and AV1 100 in every row, the others 0.</summary>
        static JsonObject AvsJson(Fortress f)
        {
            JsonObject avs = new JsonObject();
            int built = f.Buildings.Count(b => b.Status != 1);
            for (int i = 0; i <= 10; i++)
            {
                avs["av" + i] = i == 0 ? built : i == 1 ? 100 * built : 0;
            }
            return avs;
        }

        JsonObject StationJson(Fortress f)
        {
            return new JsonObject
            {
                ["id"] = f.Id,
                ["tbId"] = f.TbId,
                ["name"] = f.Name,
                ["description"] = f.Description,
                ["requestInfo"] = f.RequestInfo,
                ["level"] = f.Level,
                ["creator"] = f.Creator,
                ["controller"] = f.Controller,
                ["image"] = f.Image,
                ["electricEnergy"] = f.Energy,
                ["latitude"] = f.Lat,
                ["longitude"] = f.Lng,
                ["linkOutNum"] = State.Lines.Count(l => l.Start == f.Id),
                ["linkInNum"] = State.Lines.Count(l => l.End == f.Id),
                ["camp"] = f.Camp,
                ["timeStamp"] = f.TimeStamp,
                ["creatorName"] = f.CreatorName,
                ["controllerName"] = f.ControllerName,
                ["controllTimeStamp"] = f.ControlTimeStamp,
                ["surplusCollectNum"] = f.ResourceNum,
                ["collectNum"] = 0,
                ["resourceItemId"] = ServerState.CrystalItem,
                ["collectTimeStamp"] = 0,
                ["fortressAddress"] = string.Empty,
                ["addCorePlayerNames"] = new JsonArray(f.AddCorePlayers.Select(id => State.FindById(id)).Where(o => o != null)
                    .Select(o => (JsonNode)new JsonObject { ["playerName"] = o.Name, ["playerCamp"] = o.Camp }).ToArray()),
                ["imageVersion"] = f.ImageVersion,
                ["addCorePlayerIds"] = IntArray(f.AddCorePlayers),
                ["creatorCamp"] = f.CreatorCamp,
            };
        }

        static JsonObject BuildJson(Building b)
        {
            return new JsonObject
            {
                ["buildId"] = b.BuildId,
                ["pos"] = new JsonObject { ["x"] = b.X, ["y"] = b.Y },
                ["level"] = b.Level,
                ["hp"] = b.Hp,
                ["playerId"] = b.PlayerId,
                ["timeStamp"] = b.TimeStamp,
                ["buildStatus"] = b.Status,
            };
        }

        static JsonObject CopyJson(Fortress f)
        {
            return new JsonObject { ["buildInfos"] = new JsonArray(f.Buildings.Select(b => (JsonNode)BuildJson(b)).ToArray()), ["avs"] = AvsJson(f) };
        }

        static JsonObject Point(Fortress f, string idName)
        {
            return new JsonObject { [idName] = f == null ? 0 : f.Id, ["latitude"] = f == null ? 0 : f.Lat, ["longitude"] = f == null ? 0 : f.Lng };
        }

        JsonObject AreaJson(Area a, string idName)
        {
            return new JsonObject
            {
                ["one"] = Point(State.FindFortress(a.A), idName),
                ["two"] = Point(State.FindFortress(a.B), idName),
                ["three"] = Point(State.FindFortress(a.C), idName),
                ["camp"] = a.Camp,
            };
        }

        static JsonObject ContactJson(Player o)
        {
            return new JsonObject { ["playerId"] = o.Id, ["playerName"] = o.Name, ["playerHeadImage"] = o.HeadImage, ["camp"] = o.Camp, ["headImageVersion"] = o.HeadVersion };
        }

        // ---------------------------------------------------------------- reading requests (numbers may come as strings)

        public static int Int(JsonObject q, string key)
        {
            return (int)Dbl(q, key);
        }

        public static double Dbl(JsonObject q, string key)
        {
            JsonValue v = q?[key] as JsonValue;
            if (v == null)
            {
                return 0;
            }
            double d;
            string s;
            bool b;
            if (v.TryGetValue(out d))
            {
                return d;
            }
            if (v.TryGetValue(out s) && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return d;
            }
            if (v.TryGetValue(out b))
            {
                return b ? 1 : 0;
            }
            return 0;
        }

        public static string Str(JsonObject q, string key)
        {
            JsonNode n = q?[key];
            if (n == null)
            {
                return string.Empty;
            }
            string s;
            if (n is JsonValue v && v.TryGetValue(out s))
            {
                return s;
            }
            return n.ToJsonString();
        }
    }
}
