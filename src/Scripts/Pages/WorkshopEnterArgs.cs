/*
 * Carries entry data for the workshop page, which reads NeedToBeAttached and NewPartId from it.
 */
namespace Assets.Scripts.Pages {
    using Assets.CyneTec.Unity3D.Pages;
    using Assets.Scripts.Models.Rewards;

    public class WorkshopEnterArgs {
        public PageBase Activity { get; set; }
        public bool NeedToBeAttached { get; set; }
        public RewardModel RewardInWorkshop { get; set; }
        public string NewPartId { get; set; }
    }
}
