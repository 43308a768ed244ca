// The store's prices from the billing service's product data, and the appear effect of the track
// modules.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreAndEffectTests
{
    [Fact]
    public void TheStoreShowsThePricesOfTheListedProductsAndKeepsItsOwnForTheOthers()
    {
        using (Run run = new Run())
        {
            Directory.CreateDirectory(run.Data);
            File.WriteAllText(Path.Combine(run.Data, "products.json"),
                "[{\"productId\":\"com.marvelous.runbot.batterypack1\",\"title\":\"Pack 1\",\"price\":\"$0.99\",\"priceAmountMicros\":990000,\"priceCurrencyCode\":\"USD\"}]");
            run.Start().Commands("wait 3");
            string shown = run.Output("click Button Store", "wait 1", "show");
            Assert.Contains("Canvas/StorePopUp/CoinPacks/Pack1/Price: $0.99", shown);
            Assert.Contains("Canvas/StorePopUp/CoinPacks/Pack2/Price: 30元", shown);
        }
    }

    [Fact]
    public void AModuleAppearsInTheDissolveShaderAndGetsItsOwnBack()
    {
        using (Run run = new Run().Start())
        {
            run.Running();
            Material roof = null;
            for (int i = 0; i < 40 && roof == null; i++)
            {
                run.Commands("wait 0.25");
                roof = Object.FindObjectsOfType<ModuleAppearEffect>()
                    .Select(m => m.transform.Find("Roof").GetComponent<Renderer>().sharedMaterial)
                    .FirstOrDefault(m => m.shader.name == "Bravo/Appear");
            }
            Assert.NotNull(roof);
            Assert.True(roof.GetFloat("_echoMix") > 0.2f);
            run.Commands("wait 2");
            Assert.Equal("Mobile/Unlit (Supports Lightmap)", roof.shader.name);
        }
    }
}
