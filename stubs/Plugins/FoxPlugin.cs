// Stand-in for the FOX ad-tracking plug-in: conversion, LTV and event calls send and record nothing.
public static class FoxPlugin
{
	public static void sendConversion(string returnUrl) { }
	public static void sendLtv(int ltvId, string buid) { }
	public static void addParameter(string name, string value) { }
	public static void sendEventPurchase(string eventName, string action, string label, string orderId, string sku, string itemName, int price, int quantity, string currency) { }
}
