namespace Star.UI.Edit
{
    /// <summary>
    /// 編集シーンキャラ情報パネル.
    /// 育成系シーンで利用されるキャラ情報パネル
    /// </summary>
    public class EditAdditiveSceneCharacterInformationPanel : CharacterInformationPanel
    {
        /// <summary>
        /// ダーティフラグに基づいて情報を更新する.
        /// </summary>
        public void Apply(EquipWeaponCharacterDataController cdc)
        {
            // リソースの適用が必要ならば.
            if(m_IsDirtyResource)
            {
                // リソースの適用を行う.
                ApplyResource(cdc);
            }

            // パラメータの適用が必要なら.
            if(m_IsDirtyParameter)
            {
                // ステータスの適用を行う.
                ApplyParameter(cdc);
            }

            // ダーティフラグをリセットする.
            ResetDirtyFlag();
        }

        /// <summary>
        /// リソースの適用.
        /// </summary>
        protected virtual void ApplyResource(EquipWeaponCharacterDataController cdc) { }

        /// <summary>
        /// パラメータの適用.
        /// </summary>
        protected virtual void ApplyParameter(EquipWeaponCharacterDataController cdc) { }
    }
}
