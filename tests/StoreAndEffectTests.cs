// The store's prices from the billing service's product data, and the appear effect of the track
// modules.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreAndEffectTests
{
    /// <summary>
    /// The products file written before Start lists only batterypack1, at $0.99. So Pack1 must show
    /// that price, while Pack2, which has no entry in the file, keeps the price the store already
    /// had, here 30元.
    /// </summary>
    [Fact]
    public void TheStoreShowsThePricesOfTheListedProductsAndKeepsItsOwnForTheOthers()
    {
        using (Run run = new Run())
        {
            Directory.CreateDirectory(run.Data);
            // The file is written before Start, so it is already in the run's data folder when the
            // run begins.
            File.WriteAllText(Path.Combine(run.Data, "products.json"),
                "[{\"productId\":\"com.marvelous.runbot.batterypack1\",\"title\":\"Pack 1\",\"price\":\"$0.99\",\"priceAmountMicros\":990000,\"priceCurrencyCode\":\"USD\"}]");
            run.Start().Commands("wait 3");
            // Output returns the text of the show command, one line per object in the form "path:
            // text"; the asserts match whole lines of that form.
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
            // A module with a glass in the transparent cubemap shader, whose texture the effect takes off.
            Texture picture = new Texture2D(4, 4);
            // Parenting the glass under the RoofsA prefab means each module built from that prefab
            // carries it. Passing false to SetParent keeps the glass's local position, rotation
            // and scale as they are.
            MeshRenderer glass = new GameObject("Glass").AddComponent<MeshRenderer>();
            glass.sharedMaterial = new Material(Shader.Find("Bravo/Transparent/Cubemap (unlit)")) { mainTexture = picture };
            glass.transform.SetParent(Host.GamePrefabs.Get("RoofsA").transform, false);
            run.Running();
            Material roof = null;
            ModuleAppearEffect module = null;
            // Up to 40 polls a quarter second apart, 10 s in all, look for a module that has the
            // glass and whose Roof is still in the Bravo/Appear shader. That catches a module in
            // the middle of appearing.
            for (int i = 0; i < 40 && roof == null; i++)
            {
                run.Commands("wait 0.25");
                module = Object.FindObjectsOfType<ModuleAppearEffect>()
                    .FirstOrDefault(m => m.transform.Find("Glass") != null && m.transform.Find("Roof").GetComponent<Renderer>().sharedMaterial.shader.name == "Bravo/Appear");
                roof = module?.transform.Find("Roof").GetComponent<Renderer>().sharedMaterial;
            }
            Assert.NotNull(roof);
            Assert.True(roof.GetFloat("_echoMix") > 0.2f);
            // After 2 more seconds the effect must be over: the roof is back on its own shader.
            run.Commands("wait 2");
            Assert.Equal("Mobile/Unlit (Supports Lightmap)", roof.shader.name);
            Material glassMaterial = module.transform.Find("Glass").GetComponent<Renderer>().sharedMaterial;
            Assert.Equal("Bravo/Transparent/Cubemap (unlit)", glassMaterial.shader.name);
            // Assert.Same checks for the very texture object, not an equal one, so the glass must
            // get back its own texture.
            Assert.Same(picture, glassMaterial.mainTexture);
        }
    }
}
