// The scene's UI joins that one object per type can't settle: the game over, win and gift pages' labels (children
// of their page), the game over's new record text inside its container, each page's own animation helpers pointing
// at the page's texts and fills, and the design lists the scene fills (the gift timer ladder, the prize batches, the
// privacy text).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class SceneUI
{
    public static void Build(UIManager _ui)
    {
        GameOverPage _gameOver = (GameOverPage)_ui.menuPages[(int)MenuPages.GameOverPage];
        WinPage _win = (WinPage)_ui.menuPages[(int)MenuPages.WinPage];
        GiftPage _gift = (GiftPage)_ui.menuPages[(int)MenuPages.GiftPage];
        WinAPrizePage _prize = (WinAPrizePage)_ui.menuPages[(int)MenuPages.WinAPrizePage];

        Helper<TextIncrementAnimation>(_gameOver, "currentScoreAnimation", "currentScore", "textUI");
        Helper<TextIncrementAnimation>(_gameOver, "currentEarnedScoreAnimation", "currentEarned", "textUI");
        Helper<ScoreAnimation>(_gameOver, "scoreAnim", "uiCoins", "scoreText");
        Helper<SpriteFillAnimation>(_gameOver, "prizeProgressionFillAnimation", "prizeProgressBar", "fillTexture");
        Helper<TextIncrementAnimation>(_win, "currentScoreAnimation", "uiCoins", "textUI");
        Helper<TextIncrementAnimation>(_win, "currentEarnedScoreAnimation", "totalEarnedUI", "textUI");
        Helper<ScoreAnimation>(_gift, "scoreAnim", "headerCoins", "scoreText");

        // the new record text sits inside its container, as it shows only with it
        ((Text)Field(typeof(GameOverPage), "newRecordText").GetValue(_gameOver)).transform
            .SetParent(((GameObject)Field(typeof(GameOverPage), "newRecordContainer").GetValue(_gameOver)).transform, false);

        GOUntilNextLabel _untilNext = Scene.Add<GOUntilNextLabel>("untilNext", _gift.transform, false);
        Set(_gift, "untilNext", _untilNext);
        Set(Scene.Add<GODoubleGiftLabel>("doubleGift", _gift.transform, false), "untilNext", _untilNext);
        Set(_ui.GetComponentInChildren<PrivacyPopup>(true), "privacyFile", new TextAsset("Privacy policy"));
        _gift.timesForFreeGift.AddRange(new[] { 5, 15, 30, 60 });
        _prize.prizeBatches = new[] { new CharactersList { characters = new List<int> { 7, 8 } }, new CharactersList { characters = new List<int> { 9 } } };

        _gameOver.labels = Labels(_gameOver, typeof(GOFreeGiftLabel), typeof(GOWinAPrizeLabel), typeof(GOFreeStarsLabel),
            typeof(GORateUsLabel), typeof(GOInviteFrindsLabel), typeof(GOGiftTimerLabel), typeof(GOUntilNextLabel));
        _gameOver.levelLabels = Labels(_gameOver, typeof(GOSkipLevelLabel));
        _win.labels = Labels(_win, typeof(GoRatesUsWinLabel), typeof(GOInviteFriendsWinLabel));
    }

    /// <summary>The page's labels, hidden until the page shows them, each captioned with its name.</summary>
    private static List<GameOverLabel> Labels(AbstractMenuPage _page, params System.Type[] _types)
    {
        List<GameOverLabel> _labels = new List<GameOverLabel>();
        foreach (System.Type _type in _types)
        {
            GameOverLabel _label = (GameOverLabel)Scene.Add(_type, _type.Name, _page.transform, false);
            ((Text)Field(typeof(GameOverLabel), "uiText").GetValue(_label)).text = _type.Name;
            _labels.Add(_label);
        }
        return _labels;
    }

    /// <summary>An animation helper on the page's own text or image object, set into the page's field.</summary>
    private static void Helper<T>(Component _page, string _field, string _target, string _targetField) where T : Component
    {
        Component _on = (Component)Field(_page.GetType(), _target).GetValue(_page);
        T _helper = _on.gameObject.AddComponent<T>();
        Set(_helper, _targetField, _on);
        Set(_page, _field, _helper);
    }

    private static void Set(object _owner, string _field, object _value)
    {
        Field(_owner.GetType(), _field).SetValue(_owner, _value);
    }

    private static FieldInfo Field(System.Type _type, string _name)
    {
        return _type.GetField(_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }
}
