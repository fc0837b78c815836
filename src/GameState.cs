public enum GameState
{
    TitleScreen,
    TitleScreenToPlaying,
    Playing,
    PlayingToFailureScreen,
    FailureScreen,
    FailureScreenToPlaying
}
