/*
 * Lists car brands as buttons on the left; clicking one shows that brand's car types and chips on
 * the right. Both lists come from JSON files read once in the constructor, from paths relative to
 * the working directory. Each button's tag carries its BrandID, which Brand_Click uses to filter
 * the type list.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Controls;

namespace DataProcessing
{
    /// <summary>
    /// DataProcessingView.xaml 的交互逻辑
    /// </summary>
    public partial class DataProcessingView : UserControl
    {
        LangString langString = new LangString();
        List<CarTypeAndChipEntity> carTypes;

        public DataProcessingView()
        {
            InitializeComponent();
            // Fills the two labels from the current language file before the data is loaded.
            UpdateUI();

            // 品牌和车型芯片资料随程序一起发布
            CarInfoEntity carInfo = new CarInfoEntity();
            List<CarBrandsEntity> brands = carInfo.getList<CarBrandsEntity>(File.ReadAllText("data\\DataProcessing\\CarBrands.json", Encoding.UTF8));
            // Kept in a field because Brand_Click filters it again on every click.
            carTypes = carInfo.getList<CarTypeAndChipEntity>(File.ReadAllText("data\\DataProcessing\\CarTypeAndChip.json", Encoding.UTF8));
            foreach (CarBrandsEntity brand in brands)
            {
                LeftButtonView lbv = new LeftButtonView();
                lbv.tag = brand.BrandID;
                lbv.setTitle(brand.Brand);
                lbv.setHandleFunc(Brand_Click);
                SP_brands.Children.Add(lbv);
            }
        }

        //选中一个品牌，其他品牌取消选中，右边列出这个品牌的车型和芯片
        private void Brand_Click(object lbv)
        {
            // Each button compares itself with the clicked one, so only the clicked button ends up
            // selected.
            foreach (LeftButtonView b in SP_brands.Children)
            {
                b.UpdateSelectState(b == lbv);
                b.updateUi();
            }
            // Rebuilding ItemsSource replaces the previous brand's list. A brand with no matching
            // types shows an empty list.
            IC_carTypes.ItemsSource = carTypes.Where(c => c.BrandID == ((LeftButtonView)lbv).tag).ToList();
        }

        public void UpdateUI()
        {
            langString = langString.Init();
            LB_brand.Content = langString.lbBrand;
            LB_carType.Content = langString.lbCarType;
        }
    }
}
