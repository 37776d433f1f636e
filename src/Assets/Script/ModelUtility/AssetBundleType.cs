/*
 * Members are lower-case because each name doubles as a folder name, so a new bundle folder needs
 * a member spelled exactly like it.
 */
namespace Sentai
{
    /// <summary>
    /// アセットバンドルの種類(名前がそのまま assets/sentai/assetbundles/ 以下のフォルダ名)
    /// </summary>
    public enum AssetBundleType
    {
        animation,
        animationclip,
        background,
        cardanimation,
        cards,
        cutscene,
        effects,
        gashabanner,
        gashabutton,
        gashastamp,
        homebanner,
        hpcover,
        itemicon,
        logo,
        shop,
        textures,
        tutorial,
        tutorialmask,
        uibackground,
        unit,
        warsbanner,
        weapon,
    }
}
