namespace Ralroza {
  /** The result of every rank comparison between two values. */
  public enum _eRank { below, same, above }
}
