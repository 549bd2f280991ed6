/*
 * Declares a role selection screen in which names, textures and centering are addressed by index.
 */
using System;

public interface ICreateRoleView {

    event System.Action DoChageRole;
    event Action<int> DoSelectRole;
    /// <summary>
    /// DoFinishSelect hands its handler an Action that the handler can invoke later.
    /// </summary>
    event Action<Action> DoFinishSelect;

    void ChangeBackground(string filename);
    void SetRoleName(int idx, string name);
    void SetRoleTexture(int idx, UnityEngine.Texture2D texture);
    void CenterOnIndex(int idx);
}
