namespace ElvaLin
{
    /// <summary>
    /// Full-screen ad shown by LoanPage; the phone's platform project implements it and hands it
    /// over through DependencyService.
    /// </summary>
    public interface IAdInterstitial
    {
        void ShowAd();
    }
}
