namespace Billy_The_Kidney_Bean
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // The using block disposes the game once Run returns, which happens when the game
            // exits.
            using (PlatformerGame game = new PlatformerGame())
            {
                game.Run();
            }


        }
    }
}
