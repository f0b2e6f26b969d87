/*
 * Exercises the header's popups: items with paging, use and combining, the archive viewer, hints
 * paid for with magatama and their shop, the save slot, the movie-ad reward timer and the rule
 * that one popup is open at a time. Each test boots into the warehouse with Continue, taps by
 * scene path and checks GameData, texts, the images Show lists and the lines the game logs. Active
 * and Text look objects up by path, so a popup or button that is not showing reads as not active.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Path prefixes of the three popups under UICanvas; Shop is the shop's scroll content inside
    /// the hint popup, whose children are named by product.
    /// </summary>
    const string Item = "UICanvas/ItemPop/", Arc = "UICanvas/ArchivePop/", Hint = "UICanvas/HintPop/";
    const string Shop = Hint + "Shop/Scroll/Viewport/Content/";

    /// <summary>
    /// True when the path resolves to an object; the tests read false as the button or popup not
    /// showing.
    /// </summary>
    static bool Active(string path) => GameObject.Find(path) != null;

    static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;

    void Give(params string[] items)
    {
        foreach (string item in items) GameData.Instance.SetItemFlg(item);
    }

    [Fact]
    public void ItemsSelectUseUnselectAndClose()
    {
        Continue("SCENE_WAREHOUSE");
        Run("tap UICanvas/Header/Item", "tap " + Item + "List/item_sketchbook");
        Assert.Equal("Sketchbook", Text(Item + "Detail/Name"));
        Assert.Contains("sketchbook", Text(Item + "Detail/Contents"));
        Assert.Contains("<item_sketchbook>", Show(Item + "Detail/Image"));
        Run("tap " + Item + "Action/Use");
        // Use makes the item the held one and shows its icon in the header; touches are blocked at
        // once and are back on after 0.2 s.
        Assert.Equal("item_sketchbook", GameData.Instance.SetItem);
        Assert.Contains("<icon_item_sketchbook>", Show("UICanvas/Header/Item/SetItem/Image"));
        Assert.False(GameData.Instance.CanTouchFlg);
        Run("wait 0.2");
        Assert.True(GameData.Instance.CanTouchFlg);

        // Choosing the held item again and closing the popup drops it: SetItem becomes empty and
        // the header icon goes away.
        Run("tap UICanvas/Header/Item", "tap " + Item + "List/item_sketchbook", "tap " + Item + "Close");
        Assert.Equal("", GameData.Instance.SetItem);
        Assert.False(Active("UICanvas/Header/Item/SetItem"));
    }

    [Fact]
    public void ItemsPageTenAtATime()
    {
        Continue("SCENE_WAREHOUSE");
        // Every item key in dictionary order; the paging checks need more than 10 and at most 20
        // items, since page two holds all the rest and has no Next.
        string[] all = GameData.Instance.GetHasItemDic().Keys.ToArray();
        Give(all);
        Run("tap UICanvas/Header/Item");
        // A page shows 10 items, and the first page has no Prev.
        Assert.Equal(10, GameObject.Find(Item + "List").transform.childCount);
        Assert.False(Active(Item + "PageFeed/Prev"));
        Run("tap " + Item + "PageFeed/Next");
        Assert.Equal(all.Skip(10), GameObject.Find(Item + "List").transform.Cast<Transform>().Select(t => t.name));
        Assert.False(Active(Item + "PageFeed/Next"));
        Run("tap " + Item + "PageFeed/Prev");
        // Back on page one, all[9] is shown and all[10] is not.
        Assert.True(Active(Item + "List/" + all[9]) && !Active(Item + "List/" + all[10]));

        // Back from matching with the picked item off the shown page, then a used item from page two.
        Run("tap " + Item + "List/" + all[0], "tap " + Item + "Action/Match", "tap " + Item + "PageFeed/Next", "tap " + Item + "Action/MatchBack");
        // MatchBack restores the first pick's detail even after paging away from it; all[0] is the
        // sketchbook here.
        Assert.Equal("Sketchbook", Text(Item + "Detail/Name"));
        // Picking all[10] on page two as the partner and going back still keeps the first pick.
        Run("tap " + Item + "Action/Match", "tap " + Item + "List/" + all[10], "tap " + Item + "PageFeed/Prev", "tap " + Item + "Action/MatchBack");
        Assert.Equal("Sketchbook", Text(Item + "Detail/Name"));
        Run("tap " + Item + "PageFeed/Next", "tap " + Item + "List/" + all[10], "tap " + Item + "Action/Use", "wait 0.5");
        // Errors are cleared so that only reopening the popup after using a page-two item is
        // checked.
        Engine.Errors.Clear();
        Run("tap UICanvas/Header/Item");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CombineMakesTheDataItemOrShowsTheMessage()
    {
        Continue("SCENE_WAREHOUSE");
        Give("item_oil", "item_paint", "item_transfer_paper");
        Run("tap UICanvas/Header/Item", "tap " + Item + "List/item_oil", "tap " + Item + "Action/Match",
            "tap " + Item + "List/item_transfer_paper", "tap " + Item + "Action/Match");
        // Oil and transfer paper do not combine: the message shows and the oil is kept.
        Assert.Equal("These cannot be combined.", Text(Item + "MatchDetail/Text"));
        Assert.True(GameData.Instance.GetHasItem("item_oil"));

        Run("tap " + Item + "List/item_paint", "tap " + Item + "Action/Match");
        // Oil and paint give the invisible ink, use up both and show Ink in the detail.
        Assert.True(GameData.Instance.GetHasItem("item_invisible_ink"));
        Assert.False(GameData.Instance.GetHasItem("item_oil") || GameData.Instance.GetHasItem("item_paint"));
        Assert.Equal("Ink", Text(Item + "Detail/Name"));

        // The sketchbook stays, the transfer paper goes, and the data's event starts.
        Run("tap " + Item + "List/item_sketchbook", "tap " + Item + "Action/Match",
            "tap " + Item + "List/item_transfer_paper", "tap " + Item + "Action/Match");
        Assert.True(GameData.Instance.GetHasItem("item_puzzle_paper") && GameData.Instance.GetHasItem("item_sketchbook"));
        Assert.False(GameData.Instance.GetHasItem("item_transfer_paper"));
        Run("tap " + Item + "Close", "wait 1");
        // The event text appears on EventCanvas once the popup is closed and a second has passed.
        Assert.Contains("You traced a grid", Show("EventCanvas"));
    }

    [Fact]
    public void ArchiveListsPagesAndImages()
    {
        Run("wait 1");
        GameData.Instance.SetArchiveGet("file_museum_guide");
        GameData.Instance.SetArchiveGet("file_ghoulian_1");
        GameData.Instance.SetArchiveGet("file_memo");
        Continue("SCENE_WAREHOUSE");
        Run("tap UICanvas/Header/Archive");
        string list = Show(Arc + "List");
        // Split counts matches as pieces minus one, so exactly two entries show the hidden label.
        Assert.Equal(2, list.Split("\"????\"").Length - 1);
        Assert.Contains("file_museum_guide\n", list);
        Assert.Contains("Text \"Museum guide\"\n", list);
        // An unread entry has its New badge on; it turns off once the entry has been read and
        // closed.
        Assert.DoesNotContain("New [Image off]", Show(Arc + "List/Scroll/Viewport/Content/file_museum_guide"));

        const string Detail = Arc + "ArchiveTextDetail(Clone)/";
        Run("tap " + Arc + "List/Scroll/Viewport/Content/file_museum_guide");
        Assert.Equal("Welcome to the museum.", Text(Detail + "Text"));
        // The guide has three pages; Prev is hidden on the first page and Next on the last.
        Assert.Equal("1/3", Text(Detail + "Page/Text"));
        Assert.False(Active(Detail + "Prev"));
        Run("tap " + Detail + "Next", "tap " + Detail + "Next");
        Assert.Equal("3/3", Text(Detail + "Page/Text"));
        Assert.False(Active(Detail + "Next"));
        Run("tap " + Detail + "Prev");
        Assert.Equal("Room I: sculptures.", Text(Detail + "Text"));
        // Closing a text detail requests an interstitial ad, which shows up in the log.
        Assert.Contains("showIntersAd", Logged("tap " + Detail + "Close"));
        Assert.Contains("New [Image off]", Show(Arc + "List/Scroll/Viewport/Content/file_museum_guide"));

        // A comma without a page break is one page: no Next.
        Run("tap " + Arc + "List/Scroll/Viewport/Content/file_memo");
        Assert.Equal("1/1", Text(Detail + "Page/Text"));
        Assert.False(Active(Detail + "Next"));
        Run("tap " + Detail + "Close");

        Run("tap " + Arc + "List/Scroll/Viewport/Content/file_ghoulian_1");
        // The image entry opens an image viewer and sets the ghoulian viewed flag.
        Assert.Contains("<file_ghoulian_2>", Show(Arc + "ArchiveImageDetail(Clone)/Image"));
        Assert.True(GameData.Instance.GetEventFlg("FLG_MENU_VIEW_GHOULIAN"));
        Run("tap " + Arc + "ArchiveImageDetail(Clone)/Close", "tap " + Arc + "Close");
        Assert.False(Active("UICanvas/ArchivePop"));
    }

    [Fact]
    public void HintsOfThePlaceReleaseOrSendToTheUnpaidShop()
    {
        Continue("SCENE_WAREHOUSE");
        GameData.Instance.AddFreeMagatama(1);
        Run("tap UICanvas/Header/Hint");
        string[] listed = GameObject.Find(Hint + "List/HintList/Content").transform.Cast<Transform>().Select(t => t.name).ToArray();
        // Only this place's hints are listed, between the Top and Bottom rows.
        Assert.Equal(new[] { "Top", "1", "2", "14", "Bottom" }, listed);

        // Hint 1 costs the one free magatama, leaving none, and its row then shows the released
        // mark.
        Run("tap " + Hint + "List/HintList/Content/1", "tap " + Hint + "MagatamaPop/Select/Yes");
        Assert.Equal("Use the duster on the painting.", Text(Hint + "Contents/Text"));
        Assert.Equal(0, GameData.Instance.GetAllMagatama());
        Run("tap " + Hint + "Contents/Close");
        Assert.Equal("済", Text(Hint + "List/HintList/Content/1/Count"));

        // Too few magatama: the shop instead of OK, and every purchase ends unpaid.
        Run("tap " + Hint + "List/HintList/Content/14");
        Assert.False(Active(Hint + "MagatamaPop/Select"));
        Run("tap " + Hint + "MagatamaPop/ShopBtn");
        Assert.True(Active(Shop + "5") && Active(Shop + "Ad"));
        // The billing stand-in's products, priced as HintScript writes them.
        Assert.Equal(AndroidNativeSettings.Instance.InAppProducts.Select(p => "¥ " + p.Price),
            new[] { "1", "2", "3", "4", "5", "Ad" }.Select(n => Text(Shop + n + "/Price")));
        // The unpaid purchase fails, so the count stays at zero.
        Assert.Contains("(unpaid: fails)", Logged("tap " + Shop + "1", "wait 0.5"));
        Assert.Equal(0, GameData.Instance.GetAllMagatama());
        Run("tap " + Hint + "Shop/Mail");
        Assert.StartsWith("mailto:", Engine.OpenedUrls.Last());
        // The shop's mail link carries the escaped user ID line.
        Assert.Contains(WWW.EscapeURL("ID:" + PlayerPrefs.GetString("user_id")), Engine.OpenedUrls.Last());

        // The ad-removal purchase ends unpaid too; Restore then finds nothing, and closing that
        // notice closes the whole hint popup with ads still on.
        Assert.Contains("Purchase playroom_not_ad (unpaid", Logged("tap " + Shop + "Ad", "tap " + Hint + "NotAdPurchasePop/Main/Yes", "wait 0.5"));
        Run("tap " + Shop + "Ad", "tap " + Hint + "NotAdPurchasePop/Main/Restore");
        Assert.Equal("No purchase was found.", Text(Hint + "NotAdPurchasePop/NoPurchase/Text"));
        Run("tap " + Hint + "NotAdPurchasePop/NoPurchase/Close");
        Assert.False(Active("UICanvas/HintPop"));
        Assert.False(GameData.Instance.IsPurchaseAds);
    }

    [Fact]
    public void HintSpendsFreeBeforePaidSyncsTheServerAndTheLastUnlocks17()
    {
        Continue("SCENE_WAREHOUSE");
        // Releases every hint but 2, so 2 is the last; hint 1 is already released and drops off
        // the list.
        foreach (string no in GameData.Instance.GetHintDic().Keys.Where(no => no != "2")) GameData.Instance.SetHintRelease(no);
        GameData.Instance.AddFreeMagatama(1);
        GameData.Instance.SetPayMagatama(3);
        GameData.Instance.SetEventFlg("FLG_MOVE_WAY_MSG_END");
        Run("tap UICanvas/Header/Hint");
        Assert.False(Active(Hint + "List/HintList/Content/1"));
        Run("tap " + Hint + "List/HintList/Content/2", "tap " + Hint + "MagatamaPop/Select/Yes", "wait 1");
        // Hint 2 costs two of the four magatama: the free one goes first, then one paid one, 3 to
        // 2; releasing the last hint unlocks achievement 17.
        Assert.Equal(0, GameData.Instance.savedata.freeMagatama);
        Assert.Equal(2, GameData.Instance.GetPayMagatama());
        Assert.Contains("ACHIEVEMENT_ID_17", GooglePlayManager.UnlockedAchievements);

        // The server kept the paid count: the next start's user info brings it back.
        GameData.Instance.SetPayMagatama(0);
        Restart();
        // The wait gives the boot's user-info request time to bring back the paid count of 2.
        Run("wait 2");
        Assert.Equal(2, GameData.Instance.GetPayMagatama());
    }

    [Fact]
    public void SaveShowsOnlyWithAdsRemovedAndYesSavesTheSlot()
    {
        Continue("SCENE_WAREHOUSE");
        // Save is hidden until ads are removed; the second Continue rebuilds the header with
        // IsPurchaseAds set.
        Assert.False(Active("UICanvas/Header/Save"));
        GameData.Instance.IsPurchaseAds = true;
        Continue("SCENE_WAREHOUSE");
        Run("tap UICanvas/Header/Save", "tap UICanvas/SavePop/No");
        Assert.False(Active("UICanvas/SavePop"));
        // No closes the popup without writing the SaveDataSlot key.
        Assert.False(PlayerPrefs.HasKey("SaveDataSlot"));
        Run("wait 0.2", "tap UICanvas/Header/Save", "tap UICanvas/SavePop/Yes");
        Assert.False(Active("UICanvas/SavePop"));
        // LoadSlot succeeding shows that Yes wrote the slot.
        Assert.True(GameData.Instance.LoadSlot());
    }

    [Fact]
    public void MovieAdGivesOneMagatamaAndComesBackAfter900Seconds()
    {
        Continue("SCENE_WAREHOUSE");
        Assert.Equal("0", Text("UICanvas/Header/Magatama/Count"));
        // A header movie ad grants one free magatama, is tagged Header in analytics and hides the
        // Movie button.
        Run("tap UICanvas/Header/Movie", "wait 0.1");
        Assert.Contains(GoogleAnalyticsV4.Hits, h => h.Contains("MovieAds/PlayAds/Header"));
        Assert.Equal(1, GameData.Instance.savedata.freeMagatama);
        Assert.Equal("1", Text("UICanvas/Header/Magatama/Count"));
        Assert.False(Active("UICanvas/Header/Movie"));
        // The button is still hidden at 899 s and back by 901 s, which fits a 900-second wait from
        // the ad.
        Run("wait 899");
        Assert.False(Active("UICanvas/Header/Movie"));
        Run("wait 2");
        Assert.True(Active("UICanvas/Header/Movie"));

        // The hint popup's Movie button grants another one, tagged Hint, making 2.
        Run("tap UICanvas/Header/Hint", "tap " + Hint + "List/Movie", "wait 0.1");
        Assert.Contains(GoogleAnalyticsV4.Hits, h => h.Contains("MovieAds/PlayAds/Hint"));
        Assert.Equal("2", Text("UICanvas/Header/Magatama/Count"));

        // A new start counts from the last ad, not from the start.
        GameData.Instance.ADsTime = DateTime.Now.AddSeconds(-800);
        Continue("SCENE_WAREHOUSE");
        // ADsTime 800 s ago leaves 100 s of the 900: the button is hidden after boot and shows
        // after wait 100.
        Assert.False(Active("UICanvas/Header/Movie"));
        Run("wait 100");
        Assert.True(Active("UICanvas/Header/Movie"));
    }

    [Fact]
    public void OnePopupAtATimeAndTheSameButtonCloses()
    {
        Continue("SCENE_WAREHOUSE");
        // Opening Archive closes Item, and Hint then closes Archive.
        Run("tap UICanvas/Header/Item", "tap UICanvas/Header/Archive");
        Assert.False(Active("UICanvas/ItemPop"));
        Run("tap UICanvas/Header/Hint");
        Assert.False(Active("UICanvas/ArchivePop"));
        Assert.True(Active("UICanvas/HintPop"));
        // Tapping Hint again closes its own popup, and touches are allowed again after 0.2 s.
        Run("tap UICanvas/Header/Hint", "wait 0.2");
        Assert.False(Active("UICanvas/HintPop"));
        Assert.True(GameData.Instance.CanTouchFlg);
    }
}
