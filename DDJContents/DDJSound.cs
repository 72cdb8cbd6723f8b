namespace DDJSound {
    /// <summary>
    /// ファイルが持つ楽曲情報（Content.MHInfo の型。中身を持つ処理はない）
    /// </summary>
    public class MusicHeaderInfo {
    }
}
