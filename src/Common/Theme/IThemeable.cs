/*
 * A one-method interface, UpdateTheme; Show.Src passes over components implementing it.
 */
namespace Common.Theme {
    public interface IThemeable {
        void UpdateTheme();
    }
}
