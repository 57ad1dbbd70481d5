/// <summary>
/// Groups string constants that name pooled resources, with one nested struct per category and only
/// const fields in each struct, so the structs act as namespaces. Every value has the form
/// package/object with a single slash. CachePool.Spawn and Return split a path of that shape at its
/// first slash into a package name and an object name, and compare both exactly. Because the fields
/// are const, their values are copied into the code that uses them at compile time.
/// </summary>
public class CacheKey
{
    /// <summary>
    /// Ten keys in the 圣诞货架 package. The DropIn index here does not match NewYearDecorate: DropIn_0
    /// here is 四邊貨架, while there it is 雙層包邊貨架.
    /// </summary>
    public struct ChristmasDecorate
    {
        public const string DropIn_0 = "圣诞货架/圣诞_四邊貨架_3";
        public const string DropIn_1 = "圣诞货架/圣诞_冷藏冰箱_3";
        public const string DropIn_2 = "圣诞货架/圣诞_雙層透明貨架_3";
        public const string DropIn_3 = "圣诞货架/圣诞_雙層包邊貨架_3";
        public const string DropIn_4 = "圣诞货架/圣诞_雙層擋板貨架_3";
        public const string DropIn_5 = "圣诞货架/圣诞_冷凍冰箱_3";
        public const string DropIn_6 = "圣诞货架/圣诞_書報架_3";
        public const string DropIn_7 = "圣诞货架/圣诞_雙邊貨架_3";
        public const string DropIn_8 = "圣诞货架/圣诞_收銀機_1";
        public const string DropIn_9 = "圣诞货架/圣诞_四層貨架_3";
    }

    /// <summary>
    /// Eighteen keys in the 装饰地板 package. As a worked split, "装饰地板/装饰_地板_石凳" gives package 装饰地板 and
    /// object 装饰_地板_石凳, and the underscores stay in the object name.
    /// </summary>
    public struct FloorDecorate
    {
        public const string DropIn_0 = "装饰地板/装饰_地板_石凳";
        public const string DropIn_1 = "装饰地板/装饰_地板_海報板";
        public const string DropIn_2 = "装饰地板/装饰_地板_人偶";
        public const string DropIn_3 = "装饰地板/装饰_地板_海報架";
        public const string DropIn_4 = "装饰地板/装饰_地板_兩葉草";
        public const string DropIn_5 = "装饰地板/装饰_地板_禮物盒";
        public const string DropIn_6 = "装饰地板/装饰_地板_小魷魚";
        public const string DropIn_7 = "装饰地板/装饰_地板_垃圾桶";
        public const string DropIn_8 = "装饰地板/装饰_地板_電燈";
        public const string DropIn_9 = "装饰地板/装饰_地板_裝飾花";
        public const string DropIn_10 = "装饰地板/装饰_地板_紙風箏";
        public const string DropIn_11 = "装饰地板/装饰_地板_海報旗";
        public const string DropIn_12 = "装饰地板/装饰_地板_電腦";
        public const string DropIn_13 = "装饰地板/装饰_地板_招財貓";
        public const string DropIn_14 = "装饰地板/装饰_地板_花瓶";
        public const string DropIn_15 = "装饰地板/装饰_地板_小飛魚";
        public const string DropIn_16 = "装饰地板/装饰_地板_仙人掌";
        public const string DropIn_17 = "装饰地板/装饰_地板_蘑菇树";
    }

    /// <summary>
    /// Twenty-one keys in the 货品 package, named per object rather than numbered. Variants such as
    /// HuaPan, HuaPan1 and HuaPan2 are separate object names, each looked up on its own.
    /// </summary>
    public struct Goods
    {
        public const string ShuangBianHuoJia = "货品/雙邊貨架";
        public const string NengDongBingXiang = "货品/冷凍冰箱";
        public const string ShuBaoJia = "货品/書報架";
        public const string HuaPan = "货品/花盤";
        public const string SiCengHuoJia = "货品/四層貨架";
        public const string NengCangBingXiang = "货品/冷藏冰箱";
        public const string HuaPan1 = "货品/花盤1";
        public const string ShuangCengTouMingHuoJia = "货品/雙層透明貨架";
        public const string SiBianHuoJia = "货品/四邊貨架";
        public const string GuiTai = "货品/櫃檯";
        public const string GuanDongZhu = "货品/關東煮";
        public const string ShuangCengBaoBianHuoJia = "货品/雙層包邊貨架";
        public const string ChaYeDan = "货品/茶葉蛋";
        public const string ShuangCengDangBanHuoJia = "货品/雙層擋板貨架";
        public const string ZhengBaoXiang = "货品/蒸包箱";
        public const string ShuangBianHuoJia2 = "货品/雙邊貨架2";
        public const string ShuangCengBaoBianHuoJia2 = "货品/雙層包邊貨架2";
        public const string ShuangCengTouMingHuoJia2 = "货品/雙層透明貨架2";
        public const string NengDongBingXiang2 = "货品/冷凍冰箱2";
        public const string SiCengHuoJia2 = "货品/四層貨架2";
        public const string HuaPan2 = "货品/花盤2";
    }

    /// <summary>
    /// Ten keys in the 新年货架 package covering the same ten items as ChristmasDecorate. Only DropIn_1
    /// names the same item in both structs, so the indexes cannot be swapped between them.
    /// </summary>
    public struct NewYearDecorate
    {
        public const string DropIn_0 = "新年货架/新年_雙層包邊貨架_3";
        public const string DropIn_1 = "新年货架/新年_冷藏冰箱_3";
        public const string DropIn_2 = "新年货架/新年_四邊貨架_3";
        public const string DropIn_3 = "新年货架/新年_冷凍冰箱_3";
        public const string DropIn_4 = "新年货架/新年_雙邊貨架_3";
        public const string DropIn_5 = "新年货架/新年_書報架_3";
        public const string DropIn_6 = "新年货架/新年_收銀機_1";
        public const string DropIn_7 = "新年货架/新年_雙層透明貨架_3";
        public const string DropIn_8 = "新年货架/新年_四層貨架_3";
        public const string DropIn_9 = "新年货架/新年_雙層擋板貨架_3";
    }

    /// <summary>
    /// Thirty-three keys in the 貨架 package, written with the traditional 貨 while 货品 and the holiday
    /// packages use the simplified 货. Because lookups compare names exactly, the two forms are
    /// different packages.
    /// </summary>
    public struct Shelf
    {
        public const string DropIn_0 = "貨架/雙邊貨架_1";
        public const string DropIn_1 = "貨架/雙層包邊貨架_3";
        public const string DropIn_2 = "貨架/冷藏冰箱_1";
        public const string DropIn_3 = "貨架/茶葉蛋_1";
        public const string DropIn_4 = "貨架/雙層透明貨架_1";
        public const string DropIn_5 = "貨架/茶葉蛋_1";
        public const string DropIn_6 = "貨架/雙層擋板貨架_1";
        public const string DropIn_7 = "貨架/冷藏冰箱_3";
        public const string DropIn_8 = "貨架/四邊貨架_1";
        public const string DropIn_9 = "貨架/冷凍冰箱_3";
        public const string DropIn_10 = "貨架/四層貨架_1";
        public const string DropIn_11 = "貨架/售賣機_2";
        public const string DropIn_12 = "貨架/售賣機_3";
        public const string DropIn_13 = "貨架/雙邊貨架_3";
        public const string DropIn_14 = "貨架/四層貨架_3";
        public const string DropIn_15 = "貨架/蒸包箱_1";
        public const string DropIn_16 = "貨架/四層貨架_2";
        public const string DropIn_17 = "貨架/冷藏冰箱_2";
        public const string DropIn_18 = "貨架/書報架_3";
        public const string DropIn_19 = "貨架/售賣機_1";
        public const string DropIn_20 = "貨架/蒸包箱_3";
        public const string DropIn_21 = "貨架/冷凍冰箱_1";
        public const string DropIn_22 = "貨架/四邊貨架_3";
        public const string DropIn_23 = "貨架/雙層透明貨架_3";
        public const string DropIn_24 = "貨架/關東煮_1";
        public const string DropIn_25 = "貨架/雙邊貨架_2";
        public const string DropIn_26 = "貨架/雙層包邊貨架_1";
        public const string DropIn_27 = "貨架/雙層擋板貨架_3";
        public const string DropIn_28 = "貨架/關東煮_3";
        public const string DropIn_29 = "貨架/書報架_1";
        public const string DropIn_30 = "貨架/花瓶A_1";
        public const string DropIn_31 = "貨架/花瓶B_1";
        public const string DropIn_32 = "貨架/收銀機_1";
    }

    /// <summary>
    /// Twelve keys in the 装饰墙壁 package. Object names may contain hyphens and Latin letters; only
    /// the first slash separates the package from the object.
    /// </summary>
    public struct WallDecorate
    {
        public const string DropIn_0 = "装饰墙壁/海報-coca-cola";
        public const string DropIn_1 = "装饰墙壁/海報-统一100";
        public const string DropIn_2 = "装饰墙壁/海報-康师傅";
        public const string DropIn_3 = "装饰墙壁/海報-矿泉水";
        public const string DropIn_4 = "装饰墙壁/海報-sonric";
        public const string DropIn_5 = "装饰墙壁/旌旗";
        public const string DropIn_6 = "装饰墙壁/小熊";
        public const string DropIn_7 = "装饰墙壁/電燈泡";
        public const string DropIn_8 = "装饰墙壁/吉他";
        public const string DropIn_9 = "装饰墙壁/空調";
        public const string DropIn_10 = "装饰墙壁/海報-服饰";
        public const string DropIn_11 = "装饰墙壁/時鐘";
    }
}
