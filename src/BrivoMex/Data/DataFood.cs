/*
 * Describes one food entry: its type, a reward, and a localized title and description looked up
 * from the type on each read. The lookup key is a fixed prefix plus the upper-cased enum name, so
 * CometCupcake reads "FOOD TITLE COMETCUPCAKE". Unlike DataLevel.title, there is no fallback if
 * the localizer is absent or has no entry.
 */
using UnityEngine;
using CymeLio.Localization;

namespace BrivoMex.Data
{
	[System.Serializable]
	public class DataFood
	{
		public enum Type											{	None = -1,																						
																		ProtonPie, PlanetaryPretzel, TemporalTimeTart, CrabNebulaCroissant, 
																		QuantumCoffee, IntergalacticIceCreamSunday, CometCupcake, WormholeWaffles,
																		TerrestrialTruffles, TitanTentacleTiramisu, LunarCheesecake, MilkywayShake,
																		ConstellationCake, SolarSouffle, PulsarParfait, BigBangBread,
																		PlutonianPopsicle, ChocolateCraterCake, IceCreamAntimatterSandwich, BlackDoughnutHoles }

		public Type						type;
		public DataReward				reward;

		public string					name		{ get { return Localizer.instance.Get("FOOD TITLE " + type.ToString().ToUpper()); }}
		public string					description	{ get { return Localizer.instance.Get("FOOD DESCRIPTION " + type.ToString().ToUpper()); }}

	}

}
