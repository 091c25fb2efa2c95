// Stand-in for the game server: billing (purchase/*). It answers unpaid; only Server.SetPurchasePaid (a test's own call) makes a purchase paid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	static partial class Api
	{
		static int Age(Player p)
		{
			if (p.ageYear == 0) return -1;
			var now = DateTime.UtcNow;
			return now.Year - p.ageYear - (now.Month < p.ageMonth ? 1 : 0);
		}

		static void Purchases()
		{
			AddRaw("purchase/list_android", c =>
			{
				var p = c.P;
				int i = 0;
				return new
				{
					purchase_list = Master.Rows(Master.PURCHASE).Select(r => new
					{
						purchase_item_data_id = ++i, name = r.S("name"), unityasset = "purchase_" + i, price = r.I("price"), item_identifier = r.S("product_id"),
						asset_type_id = Assets.MONEY, asset_id = 0, asset_count = r.I("jewel"), effective_from = "2015-01-01 00:00:00", effective_to = "2037-12-31 23:59:59", discount_assets = new List<object>()
					}).ToList(),
					purchase_info = new { commercial_mst_list = new List<object>() }
				};
			});
			AddRaw("purchase/get_sctl_param", c => { var p = c.P; var r = Master.Rows("sctl").FirstOrDefault(); return new { sctl_param = r == null ? null : new { title = r.S("title"), message = r.S("message") } }; });
			AddInt("purchase/find_age_limit", c =>
			{
				var p = c.P;
				int age = Age(p);
				return new { error = age < 0 ? 1 : 0, input_year = p.ageYear == 0 ? "" : p.ageYear.ToString(), input_month = p.ageMonth == 0 ? "" : p.ageMonth.ToString(), confrim_msg = age < 0 ? "年齢を入力してください。" : "" };
			});
			AddInt("purchase/update_age_limit", c =>
			{
				var p = c.P;
				int y = c.Int("year"), m = c.Int("month");
				if (y < 1900 || y > DateTime.UtcNow.Year || m < 1 || m > 12) return new { error = 1, input_year = "", input_month = "", confrim_msg = "正しい年月を入力してください。" };
				p.ageYear = y; p.ageMonth = m;
				return new { error = 0, input_year = y.ToString(), input_month = m.ToString(), confrim_msg = "" };
			});
			AddInt("purchase/could_buy_payment", c =>
			{
				var p = c.P;
				var r = Master.Rows(Master.PURCHASE).FirstOrDefault(x => x.S("product_id") == c.Str("product_id"));
				if (r == null) return new { error = 2, dialog_msg = "この商品は購入できません。" };
				int age = Age(p);
				if (age >= 0 && age < 16 && r.I("price") > 5000) return new { error = 1, dialog_msg = "年齢により購入できる金額に上限があります。" };
				p.pendingProduct = r.S("product_id");
				return new { error = 0, dialog_msg = "" };
			});
			AddInt("purchase/receive_android", c =>
			{
				var p = c.P;
				var r = Master.Rows(Master.PURCHASE).FirstOrDefault(x => x.S("product_id") == p.pendingProduct);
				int paid;
				if (r == null || !p.purchases.TryGetValue(r.S("product_id"), out paid) || paid != 1) throw new ApiError(1, "unpaid");
				p.purchases[r.S("product_id")] = 2;
				p.pendingProduct = null;
				p.jewelBuy += r.I("jewel");
				return new
				{
					purchase_item_data_id = Master.Rows(Master.PURCHASE).ToList().FindIndex(x => x.S("product_id") == r.S("product_id")) + 1, name = r.S("name"), price = (float)r.I("price"),
					asset_type_id = Assets.MONEY, asset_id = 0, asset_count = r.I("jewel"), purchase_date_ms = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), product_id = r.S("product_id"),
					transaction_id = p.nextTransaction++, discount_assets = new List<object>(), already_inserted = 0
				};
			});
			Add("purchase/cancel_buy_payment", c => { var p = c.P; bool had = p.pendingProduct != null; p.pendingProduct = null; return had; });
		}
	}
}
