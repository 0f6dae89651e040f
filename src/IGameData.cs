// Marks classes that hold game data set up in the editor.
public interface IGameData {
}
