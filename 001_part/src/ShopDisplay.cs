public enum ShopDisplay {
  Boosts
}
