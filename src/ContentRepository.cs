namespace Parkza
{
    /// <summary>
    /// Hands out the game's one ContentSystem.
    /// </summary>
    public class ContentRepository
    {
        /// <summary>
        /// Shared by every instance: Initialize sets it once for the whole game and
        /// GetContentManager returns it.
        /// </summary>
        private static ContentSystem content;

        public static void Initialize(ContentSystem contentSystem)
        {
            content = contentSystem;
        }

        public ContentSystem GetContentManager()
        {
            return content;
        }

        /// <summary>
        /// Releases all loaded content.
        /// </summary>
        public static void Dispose()
        {
            // Content that is not IDisposable is simply dropped, and the field is cleared either
            // way, so later GetContentManager calls return null.
            var disposable = content as System.IDisposable;
            if (disposable != null)
                disposable.Dispose();
            content = null;
        }
    }
}
