// Stand-in replies of the social part (mail, friends, visits, profiles, chat, letters, packages,
// roses, rankings): built from the request's values and the avatar and town kept in memory, which they
// change so that the next request and the next town visit see it. The other players' towns (an
// avatar whose town id is its avatar id) stand in town.social.json under "Towns".
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using QuavaRix;

public static partial class Replies
{
    // The avatar's friends, followers and helpers (town.social.json "Friends"), and the other
    // players' towns by their id ("Towns"), read at the first request that needs them.
    private static Dictionary<string, List<FriendPaperItem>> socialLists;
    private static Dictionary<long, TownBag> otherTowns;
    // The other town visited last, where letters are left (only there can one be written); the letters' texts
    // and senders by number ("Letters"), and the next number a new letter takes.
    private static TownBag visitedTown;
    private static Dictionary<int, LetterDetail> letterDetails;
    private static int nextLetterNo = 16500;
    // The packages' texts, senders and items by number ("Packages").
    private static Dictionary<int, PackageDetail> packageDetails;
    // The bouquets' givers and roses by number ("Posies").
    private static Dictionary<int, PosyDetail> posyDetails;

    private static void LoadSocial()
    {
        if (socialLists != null)
        {
            return;
        }
        socialLists = new Dictionary<string, List<FriendPaperItem>>();
        otherTowns = new Dictionary<long, TownBag>();
        letterDetails = new Dictionary<int, LetterDetail>();
        packageDetails = new Dictionary<int, PackageDetail>();
        posyDetails = new Dictionary<int, PosyDetail>();
        string file = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataPath)), Path.GetFileNameWithoutExtension(dataPath) + ".social.json");
        if (!File.Exists(file))
        {
            return;
        }
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), JsonOptions))
        {
            Records(doc.RootElement, "Friends", socialLists, name => name);
            Records(doc.RootElement, "Letters", letterDetails, int.Parse);
            Records(doc.RootElement, "Packages", packageDetails, int.Parse);
            Records(doc.RootElement, "Posies", posyDetails, int.Parse);
            Records(doc.RootElement, "Towns", otherTowns, long.Parse);
        }
    }

    // Each member of the data's object of that name, read as a T, under its name as a key.
    private static void Records<TKey, T>(JsonElement root, string name, Dictionary<TKey, T> into, Func<string, TKey> key)
    {
        if (root.TryGetProperty(name, out JsonElement records))
        {
            foreach (JsonProperty record in records.EnumerateObject())
            {
                into[key(record.Name)] = (T)FromJson(record.Value, typeof(T));
            }
        }
    }

    /// <summary>One of the avatar's lists, all on the first page.</summary>
    private static FriendPaper Paper(string list, short pageNo)
    {
        LoadSocial();
        List<FriendPaperItem> items;
        if (!socialLists.TryGetValue(list, out items))
        {
            items = new List<FriendPaperItem>();
            socialLists[list] = items;
        }
        return new FriendPaper { ItemList = pageNo <= 1 ? new List<FriendPaperItem>(items) : new List<FriendPaperItem>(), ExpireAt = DateTime.Now.AddMinutes(10) };
    }

    /// <summary>A player named in one of the lists (a copy), or the resident of a town here; null if none.</summary>
    private static FriendPaperItem FindAvatar(long avatarId)
    {
        LoadSocial();
        foreach (List<FriendPaperItem> list in socialLists.Values)
        {
            FriendPaperItem found = list.Find(f => f.AvatarId == avatarId);
            if (found != null)
            {
                return new FriendPaperItem { AvatarId = found.AvatarId, Nickname = found.Nickname, LevelPoint = found.LevelPoint, State = found.State, LoginAt = found.LoginAt, FameRef = found.FameRef, Relation = found.Relation };
            }
        }
        if (otherTowns.TryGetValue(avatarId, out TownBag town) && town.Resident != null)
        {
            Resident r = town.Resident;
            return new FriendPaperItem { AvatarId = avatarId, Nickname = r.Nickname, LevelPoint = r.LevelPoint, State = FriendState.None, LoginAt = DateTime.Now, FameRef = r.FameRef };
        }
        return null;
    }

    /// <summary>
    /// The route in a call that a player makes to the others in its town (RmiPro's RMI id, whose
    /// name is the route's, then the route's bytes): its type and fields, as a request is logged;
    /// null when the call is no route.
    /// </summary>
    public static string DescribeRoute(byte[] payload)
    {
        RouteBase route = ReadRoute(payload);
        return route == null ? null : route.GetType().Name + "(" + Text(route) + ")";
    }

    private static object AnswerSocial(ReqBase req)
    {
        switch (req)
        {
            case AvatarTownLoginVisitReq visit:
            {
                // Another player's town, with the visitor's own avatar.
                LoadSocial();
                TownBag other;
                if (otherTowns.TryGetValue(visit.TownId, out other))
                {
                    visitedTown = other;
                    return new AvatarTownLoginVisitAck { Result = AvatarTownLoginVisitResult.Success, AvatarBag = avatar, TownBag = other };
                }
                return null;
            }
            case AvatarGreetingChangeReq greeting:
                avatar.Greeting = greeting.NewGreeting;
                town.Resident.Greeting = greeting.NewGreeting;
                return new AvatarGreetingChangeAck { Result = AvatarGreetingChangeResult.Ok };
            case AvatarNicknameChangeReq name:
            {
                // Two changes are free, then each costs the constant's crystals.
                AvatarNicknameChangeAck ack = new AvatarNicknameChangeAck { Result = NicknameResult.Success };
                if (avatar.NicknameChangeCount >= 2)
                {
                    int cost = int.Parse(tables.Constant[QuavaRix.Blueprint.ConstantType.NicknameChangeCrystal].Value);
                    if (avatar.Money.Crystal < cost)
                    {
                        return new AvatarNicknameChangeAck { Result = NicknameResult.UnderflowCrystal };
                    }
                    ack.MoneyChangeList = Money(0, -cost, 0);
                }
                avatar.Nickname = name.NewNickname;
                avatar.NicknameChangeCount++;
                if (town.Resident != null)
                {
                    town.Resident.Nickname = name.NewNickname;
                }
                Program.Log("TS", "nickname " + name.NewNickname);
                ack.NicknameChangeList = new List<AvatarNicknameChangeBase> { new AvatarNicknameChangeBase { AvatarNicknameChangeSet = new AvatarNicknameChangeSet { Nickname = name.NewNickname, NicknameChangeCount = avatar.NicknameChangeCount } } };
                return ack;
            }
            case AvatarPreviewReq preview:
            {
                // The resident of a town here, or the avatar itself; any other id has no
                // profile (no Preview: the client says the player is unknown).
                LoadSocial();
                Resident r = null;
                if (otherTowns.TryGetValue(preview.AvatarId, out TownBag theirs))
                {
                    r = theirs.Resident;
                }
                else if (preview.AvatarId == avatarID)
                {
                    r = town.Resident;
                }
                AvatarPreviewAck ack = new AvatarPreviewAck { Result = PreviewResult.Ok };
                if (r != null)
                {
                    FriendPaperItem friend = socialLists["Friend"].Find(f => f.AvatarId == preview.AvatarId);
                    ack.Preview = new AvatarPreview
                    {
                        LevelPoint = r.LevelPoint, Nickname = r.Nickname, Gender = r.Gender, Outfit = r.Outfit, Greeting = r.Greeting ?? string.Empty,
                        TownId = preview.AvatarId, GameFriendCount = r.GameFriendCount, FollowerCount = r.FollowerCount,
                        Relation = friend != null ? AvatarRelation.Friend : 0, FameRef = r.FameRef, ShardName = r.ShardName,
                    };
                }
                return ack;
            }
            case ChatChannelSendReq _:
                // The next line may go ten seconds on.
                return new ChatChannelSendAck { Result = ChatResult.OK, CanSendAt = DateTime.Now.AddSeconds(10) };
            case ChatChannelSwitchReq channel:
                avatar.ChatChannelRef = channel.ChannelRef;
                return new ChatChannelSwitchAck { Result = ChatResult.OK };
            case LetterAddReq add:
            {
                // A paper spent; the letter lies on the cell in the town visited.
                LoadSocial();
                TownBag at = visitedTown ?? town;
                LetterPaperInfo paper = avatar.LetterPaperInfo;
                paper.LetterPaperCount = (short)Math.Max(0, paper.LetterPaperCount - 1);
                Letter letter = new Letter { LetterNo = nextLetterNo++, State = LetterState.Undefined, WillRemoveAt = DateTime.Now.AddDays(3), Pos = add.Pos };
                if (at.LetterList == null)
                {
                    at.LetterList = new List<Letter>();
                }
                at.LetterList.Add(letter);
                letterDetails[letter.LetterNo] = new LetterDetail { Text = add.Text, SenderNickname = avatar.Nickname };
                return new LetterAddAck { Result = LetterResult.Ok, LetterPaperInfo = paper, LetterChangeList = new List<LetterChangeBase> { new LetterChangeBase { LetterChangeAdd = new LetterChangeAdd { NewLetter = letter } } } };
            }
            case LetterReadReq read:
            {
                LoadSocial();
                letterDetails.TryGetValue(read.LetterNo, out LetterDetail detail);
                return new LetterReadAck { Result = LetterResult.Ok, LetterDetail = detail ?? new LetterDetail { Text = string.Empty, SenderNickname = string.Empty } };
            }
            case LetterRemoveReq remove:
                if (town.LetterList != null)
                {
                    town.LetterList.RemoveAll(l => l.LetterNo == remove.LetterNo);
                }
                return new LetterRemoveAck { Result = LetterResult.Ok, LetterChangeList = new List<LetterChangeBase> { new LetterChangeBase { LetterChangeRemove = new LetterChangeRemove { LetterNo = remove.LetterNo } } } };
            case PackageAddReq add:
            {
                // The items leave the storage; the package lies on the cell in the town visited.
                LoadSocial();
                TownBag at = visitedTown ?? town;
                PackageAddAck ack = new PackageAddAck { Result = PackageAddResult.Success, SiloChangeList = new List<SiloChangeBase>(), BarnChangeList = new List<BarnChangeBase>() };
                StuffChange(add.ItemRef, -add.ItemCount, ack.SiloChangeList, ack.BarnChangeList);
                Package package = new Package { PackageNo = nextLetterNo++, State = PackageState.Undefined, ItemState = PackageItemState.Undefined, WillRemoveAt = DateTime.Now.AddDays(3), Pos = add.Pos };
                if (at.PackageList == null)
                {
                    at.PackageList = new List<Package>();
                }
                at.PackageList.Add(package);
                packageDetails[package.PackageNo] = new PackageDetail { Text = add.Text, SenderNickname = avatar.Nickname, SenderID = avatarID, ItemRef = add.ItemRef, ItemCount = add.ItemCount };
                ack.PackageChangeList = new List<PackageChangeBase> { new PackageChangeBase { PackageChangeAdd = new PackageChangeAdd { NewPackage = package } } };
                return ack;
            }
            case PackageReadReq read:
            {
                LoadSocial();
                packageDetails.TryGetValue(read.PackageNo, out PackageDetail detail);
                return new PackageReadAck { Result = PackageReadResult.Success, PackageDetail = detail ?? new PackageDetail { Text = string.Empty, SenderNickname = string.Empty } };
            }
            case PackageItemCollectReq collect:
            {
                // The items come into the storage; the package stays, empty, until thrown away.
                LoadSocial();
                PackageItemCollectAck ack = new PackageItemCollectAck { Result = PackageItemCollectResult.Success, SiloChangeList = new List<SiloChangeBase>(), BarnChangeList = new List<BarnChangeBase>() };
                if (packageDetails.TryGetValue(collect.PackageNo, out PackageDetail detail) && detail.ItemCount > 0)
                {
                    StuffChange(detail.ItemRef, detail.ItemCount, ack.SiloChangeList, ack.BarnChangeList);
                    detail.ItemCount = 0;
                }
                return ack;
            }
            case PackageRemoveReq remove:
                if (town.PackageList != null)
                {
                    town.PackageList.RemoveAll(p => p.PackageNo == remove.PackageNo);
                }
                return new PackageRemoveAck { Result = PackageRemoveResult.Success, PackageChangeList = new List<PackageChangeBase> { new PackageChangeBase { PackageChangeRemove = new PackageChangeRemove { PackageNo = remove.PackageNo } } } };
            case PosyReadReq read:
            {
                LoadSocial();
                posyDetails.TryGetValue(read.PosyNo, out PosyDetail detail);
                return new PosyReadAck { Result = PosyResult.Ok, PosyDetail = detail ?? new PosyDetail { SenderNickname = string.Empty } };
            }
            case PosyItemCollectReq collect:
            {
                // The bouquet's roses come in as rose tickets; the bouquet goes.
                LoadSocial();
                PosyItemCollectAck ack = new PosyItemCollectAck { Result = PosyResult.Ok, PosyChangeList = new List<PosyChangeBase> { new PosyChangeBase { PosyChangeRemove = new PosyChangeRemove { PosyNo = collect.PosyNo } } } };
                if (town.PosyList != null)
                {
                    town.PosyList.RemoveAll(p => p.PosyNo == collect.PosyNo);
                }
                if (posyDetails.TryGetValue(collect.PosyNo, out PosyDetail detail))
                {
                    posyDetails.Remove(collect.PosyNo);
                    ack.TicketChangeList = new List<TicketChangeBase> { Ticket(detail.TicketRef, detail.TicketCount) };
                }
                return ack;
            }
            case FameRankingRecordReq _:
                // The ranking's records carry no fields that the client reads.
                return new FameRankingRecordAck { Result = CommonResult.Ok, FameRanking = new FameRanking() };
            case FameHallRecordReq _:
                return new FameHallRecordAck { Result = CommonResult.Ok, Hall = new FameHallRecord() };
            case RankingRecordReq _:
                return new RankingRecordAck { Result = RankingResult.Success, Ranking = new Ranking() };
            case PosyAddReq posy:
            {
                // The roses leave the avatar's tickets and lie as a bouquet on the cell of the
                // town visited; the resident gains as much fame, and the town hears of it.
                LoadSocial();
                TownBag at = visitedTown ?? town;
                Posy bouquet = new Posy { PosyNo = nextLetterNo++, PosyRef = 1, Pos = posy.Pos };
                if (at.PosyList == null)
                {
                    at.PosyList = new List<Posy>();
                }
                at.PosyList.Add(bouquet);
                return new PosyAddAck
                {
                    Result = PosyResult.Ok,
                    TicketChangeList = new List<TicketChangeBase> { Ticket(posy.TicketRef, -posy.TicketCount) },
                    PosyChangeList = new List<PosyChangeBase>
                    {
                        new PosyChangeBase { PosyChangeAdd = new PosyChangeAdd { PosyNo = bouquet.PosyNo, PosyRef = bouquet.PosyRef, Pos = bouquet.Pos } },
                        new PosyChangeBase { PosyChangeNotice = new PosyChangeNotice { SenderNickname = avatar.Nickname, ReceiverNickname = at.Resident != null ? at.Resident.Nickname : string.Empty, TicketRef = posy.TicketRef, TicketCount = posy.TicketCount } },
                    },
                };
            }
            case RoseTicketBuyReq buy:
            {
                // The row's crystals go, its rose tickets come in.
                QuavaRix.Blueprint.RoseTicketShop row = tables.RoseTicketShop[buy.RoseTicketShopRef];
                return new RoseTicketBuyAck
                {
                    Result = PosyResult.Ok,
                    MoneyChangeList = Money(0, -row.Crystal, 0),
                    TicketChangeList = new List<TicketChangeBase> { Ticket(row.Ticket.ItemRef, row.Ticket.Count) },
                };
            }
            case RoseTicketSellReq sell:
            {
                // The tickets go for the crystals of the ticket's TicketToCrystal row, by its count.
                foreach (QuavaRix.Blueprint.RoseTicketShop row in tables.RoseTicketShop.Records.Values)
                {
                    if (row.ExchangeType == QuavaRix.Blueprint.RoseShopExchangeType.TicketToCrystal && row.Ticket.ItemRef == sell.TicketRef)
                    {
                        return new RoseTicketSellAck
                        {
                            Result = RoseTicketSellResult.Ok,
                            MoneyChangeList = Money(0, row.Crystal * sell.TicketCount / row.Ticket.Count, 0),
                            TicketChangeList = new List<TicketChangeBase> { Ticket(sell.TicketRef, -sell.TicketCount) },
                        };
                    }
                }
                return null;
            }
            case FriendPaperReq paper:
                return new FriendPaperAck { Result = GenericResult.Success, FriendPaper = Paper("Friend", paper.PageNo) };
            case FriendFollowerPaperReq paper:
                return new FriendFollowerPaperAck { Result = GenericResult.Success, FollowerPaper = Paper("Follower", paper.PageNo), FollowerLastPageNo = 1 };
            case FriendAddReq add:
            {
                // The friend's row from the other lists, or a bare one; a town of theirs now
                // counts the avatar a friend.
                Paper("Friend", 1);
                FriendPaperItem friend = FindAvatar(add.AvatarId) ?? new FriendPaperItem { AvatarId = add.AvatarId, State = FriendState.None, LoginAt = DateTime.Now };
                friend.Relation |= AvatarRelation.Friend;
                socialLists["Friend"].RemoveAll(f => f.AvatarId == add.AvatarId);
                socialLists["Friend"].Add(friend);
                avatar.GameFriendCount++;
                if (otherTowns.TryGetValue(add.AvatarId, out TownBag theirs))
                {
                    theirs.AvatarRelation |= AvatarRelation.Friend;
                }
                return new FriendAddAck { Result = GenericResult.Success, FriendChangeList = new List<FriendChangeBase> { new FriendChangeBase { FriendChangeAdd = new FriendChangeAdd { NewFriend = friend } } } };
            }
            case FriendRemoveReq remove:
            {
                Paper("Friend", 1);
                socialLists["Friend"].RemoveAll(f => f.AvatarId == remove.AvatarId);
                avatar.GameFriendCount--;
                if (otherTowns.TryGetValue(remove.AvatarId, out TownBag theirs))
                {
                    theirs.AvatarRelation &= ~AvatarRelation.Friend;
                }
                return new FriendRemoveAck { Result = GenericResult.Success, FriendChangeList = new List<FriendChangeBase> { new FriendChangeBase { FriendChangeRemove = new FriendChangeRemove { AvatarId = remove.AvatarId } } } };
            }
            case FriendHelperPaperReq paper:
                return new FriendHelperPaperAck { Result = GenericResult.Success, HelperPaper = Paper("Helper", paper.PageNo) };
            case MailReadReq read:
            {
                MailReadAck ack = new MailReadAck { Result = MailResult.Success };
                TakeMail(new List<int> { read.MailNo }, out List<AvatarMoneyChangeBase> money, out List<SiloChangeBase> silo, out List<BarnChangeBase> barn, out List<MailChangeBase> mail, out List<FurnitureChangeBase> furniture);
                ack.MoneyChangeList = money;
                ack.SiloChangeList = silo;
                ack.BarnChangeList = barn;
                ack.MailChangeList = mail;
                ack.FurnitureChangeList = furniture;
                return ack;
            }
            case MailReadAllReq readAll:
            {
                MailReadAllAck ack = new MailReadAllAck { Result = MailAllResult.Success };
                TakeMail(readAll.MailNoList, out List<AvatarMoneyChangeBase> money, out List<SiloChangeBase> silo, out List<BarnChangeBase> barn, out List<MailChangeBase> mail, out List<FurnitureChangeBase> furniture);
                ack.MoneyChangeList = money;
                ack.SiloChangeList = silo;
                ack.BarnChangeList = barn;
                ack.MailChangeList = mail;
                ack.FurnitureChangeList = furniture;
                return ack;
            }
        }
        return null;
    }

    /// <summary>
    /// Takes the mails out of the avatar's mailbox and their gifts (money, silo or barn stuff) into
    /// its money and storage (furniture into the furniture storage); the changes that say so, one
    /// removal for all the mails.
    /// </summary>
    private static void TakeMail(List<int> mailNos, out List<AvatarMoneyChangeBase> money, out List<SiloChangeBase> silo, out List<BarnChangeBase> barn, out List<MailChangeBase> mail, out List<FurnitureChangeBase> furniture)
    {
        furniture = new List<FurnitureChangeBase>();
        int coin = 0, crystal = 0, heart = 0;
        silo = new List<SiloChangeBase>();
        barn = new List<BarnChangeBase>();
        List<Mail> mails = avatar.AvatarMail != null && avatar.AvatarMail.MailList != null ? avatar.AvatarMail.MailList : new List<Mail>();
        List<int> removed = new List<int>();
        foreach (int mailNo in mailNos)
        {
            Mail m = mails.Find(x => x.MailNo == mailNo);
            if (m == null)
            {
                continue;
            }
            mails.Remove(m);
            removed.Add(mailNo);
            coin += m.Coin;
            crystal += m.Crystal;
            heart += m.Heart;
            foreach (RewardItem item in m.Stuff ?? new List<RewardItem>())
            {
                StuffChange(item.ItemRef, item.Count, silo, barn);
            }
            foreach (RewardItem item in m.Furniture ?? new List<RewardItem>())
            {
                FurnitureChange(item.ItemRef, item.Count, furniture);
            }
        }
        money = coin != 0 || crystal != 0 || heart != 0 ? Money(coin, crystal, heart) : null;
        mail = new List<MailChangeBase> { new MailChangeBase { MailChangeRemove = new MailChangeRemove { RemovedMailNoList = removed } } };
    }

    /// <summary>Adds delta of a stuff to the barn or the silo, as its table row says, with its change.</summary>
    private static void StuffChange(int itemRef, int delta, List<SiloChangeBase> silo, List<BarnChangeBase> barn)
    {
        QuavaRix.Blueprint.Stuff stuff = tables.Stuff[itemRef];
        if (stuff != null && stuff.Type == QuavaRix.Blueprint.StuffType.Barn)
        {
            barn.Add(Barn(itemRef, delta));
        }
        else
        {
            silo.Add(Silo(itemRef, delta));
        }
    }
}
