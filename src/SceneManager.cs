/// <summary>
/// The game's scene state; a scene opened for editing sets isEditMode.
/// </summary>
public static class SceneManager
{
    public static bool isEditMode;
}
