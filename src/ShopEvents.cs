/// <summary>
/// Event codes a shop sends its owner beyond 1 (currencies changed) and 2 (closed): GEM asks for the
/// gem shop.
/// </summary>
public enum ShopEvents { GEM = 3 }
