/*
 * Names the int status codes SDL calls return; -1 marks an error.
 */
namespace SDLSharp;

internal enum SDLReturn : int
{
    SDL_ERROR = -1,
    SDL_FALSE = 0,
    SDL_TRUE = 1,
}
