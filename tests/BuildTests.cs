using System;
using UnityEngine;
using Xunit;

public class BuildTests : GameTest
{
    [Fact]
    public void SaveDataSurvivesANewStart()
    {
        Run("wait 1");
        GameData data = GameData.Instance;
        data.SetItemFlg("item_oil");
        data.SetEventFlg("FLG_GET_MEMO");
        data.IsBGM = false;
        data.ADsTime = new DateTime(2026, 12, 18, 10, 30, 0);
        Restart();
        Run("wait 1");
        Assert.NotSame(data, GameData.Instance);
        Assert.True(GameData.Instance.GetHasItem("item_oil"));
        Assert.True(GameData.Instance.GetEventFlg("FLG_GET_MEMO"));
        Assert.False(GameData.Instance.IsBGM);
        Assert.Equal(new DateTime(2026, 12, 18, 10, 30, 0), GameData.Instance.ADsTime);
    }

    [Fact]
    public void SlotIsASeparateCopyThatKeepsMagatamaHintsAndOptions()
    {
        Run("wait 1");
        GameData data = GameData.Instance;
        Assert.False(data.LoadSlot());
        data.SetEventFlg("FLG_GET_MEMO");
        data.SaveSlot();
        data.SetNonActiveEventFlg("FLG_GET_MEMO");
        data.AddFreeMagatama(3);
        data.SetHintRelease("1");
        data.IsSE = false;
        Assert.True(data.LoadSlot());
        Assert.True(data.GetEventFlg("FLG_GET_MEMO"));
        Assert.Equal(3, data.GetAllMagatama());
        Assert.True(data.IsHintRelease("1"));
        Assert.False(data.IsSE);
    }

    [Fact]
    public void TimerFiresAfterItsGameTimeAndNotBefore()
    {
        // TopManager adds the fade-out at 2 s.
        Run("wait 1.9");
        Assert.Null(GameObject.Find("UICanvas/FADE_OUT"));
        Run("wait 0.1");
        Assert.NotNull(GameObject.Find("UICanvas/FADE_OUT"));
    }

    [Fact]
    public void DestroyTakesEffectAtTheEndOfTheFrame()
    {
        GameObject obj = new GameObject("x");
        UnityEngine.Object.Destroy(obj);
        Assert.False(obj == null);
        Engine.Step();
        Assert.True(obj == null);
    }
}
