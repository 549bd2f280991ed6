/*
 * Declares the explore screen: function picks go out as ExploreFuncKind, and AP comes in as int.
 */
using System;
using UnityEngine;

public interface IExploreView {

    event Action<ExploreFuncKind> OnFunc;

    void SetExploreAp(int ap);
    void ShowSmokeAni();
    void ShowMystBtn();
}
