// Stand-in for CRIWARE Sofdec2's CriMana namespace: AssetbundleTest.cs imports it and uses no member, so it holds one empty type.
namespace CriMana
{
	public enum MovieType { Unknown = 0 }
}
