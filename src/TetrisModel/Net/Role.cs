namespace TetrisModel.Net
{
	public enum Role
	{
		Local,
		Proxy
	}
}
