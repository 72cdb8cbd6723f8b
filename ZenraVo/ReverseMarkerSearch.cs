/// <summary>
/// モジュール変数（ZenraVo）：Form1.CycleTargetMarker の前回の逆方向検索の時刻と位置
/// </summary>
internal static class ReverseMarkerSearch
{
	internal static int searchStartTick;
	internal static long searchStartPos;
}
