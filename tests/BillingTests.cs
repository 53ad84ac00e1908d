using UnityEngine;
using Xunit;

// Binding's billing flow on the GoogleIAB stand-in, with the game's listener on a scene object.
[Collection("engine")]
public class BillingTests
{
	public BillingTests()
	{
		Host.Reset();
		new GameObject("gsys").AddComponent<GoogleIABEventListener>();
		Binding.kakin_list_set(new[] { "stone_1", "stone_2" }, "key");
		Binding.kakin_init();
		Host.Frames(2);
	}

	[Fact]
	public void A_purchase_ends_unpaid_with_no_receipt_of_a_sale()
	{
		Assert.Equal((int)KakinStat.KAKIN_LIST_OK, Binding.kakin_stat_get());
		Binding.kakin_module_req("stone_1", 0);
		Host.Frames(2);
		int stat = Binding.kakin_module_req_wait(0);
		Assert.True(stat == (int)KakinStat.KAKIN_BUY_CANCEL || stat == (int)KakinStat.KAKIN_BUY_ERR, "status " + stat);
		Assert.NotEqual((int)KakinStat.KAKIN_RECEIPT_CHK, stat);
	}

	[Fact]
	public void The_licence_checks_refuse_on_a_device_without_the_plugin()
	{
		Assert.Equal(1, Binding.crack_chk());
		Assert.Equal(0, Binding.xplay_chk());
		Assert.Equal(0, Binding.xplay_key_chk());
	}
}
