/// <summary>
/// One picture's settings; unless set, the picture is drawn the first time in file order.
/// </summary>
public class PictureDef
{
	public string Name;
	public string Type;
	public float TargetWidth;
	public float ProgressiveZK;
	public PolyPicture.DrawOrder FirstTimeDrawOrder = PolyPicture.DrawOrder.FileOrder;
}
