global using eItemType = ItemType;
