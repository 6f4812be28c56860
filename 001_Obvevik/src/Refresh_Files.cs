namespace Obvevik
{
   public class Refresh_Files
    {
        public Refresh_Files()
        {

        }
    }
}
